// Stand-in for Valve's Lab renderer (ValveCamera): plain replacement with only the members that src/ calls.
using UnityEngine;

/// <summary>
/// The Lab renderer's camera component. Nothing is rendered; it keeps its settings.
/// </summary>
public class ValveCamera : MonoBehaviour
{
    public bool m_adaptiveQualityEnabled;
}
