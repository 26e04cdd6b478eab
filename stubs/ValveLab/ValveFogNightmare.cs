// Stand-in for Valve's Lab renderer fog (ValveFogNightmare): plain replacement with only the members that src/ calls.
using UnityEngine;

/// <summary>
/// Height fog of the Lab renderer. Purely visual: it keeps the values set on it.
/// </summary>
public class ValveFogNightmare : MonoBehaviour
{
    public float heightFogThickness;
}
