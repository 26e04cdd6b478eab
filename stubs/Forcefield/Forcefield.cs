// Stand-in for the force-field effect asset (Forcefield): plain replacement with only the members that src/ calls.
using UnityEngine;

/// <summary>
/// A shield surface that ripples where it is hit. Purely visual: it keeps the last hit's values.
/// </summary>
public class Forcefield : MonoBehaviour
{
    public int hitCount { get; private set; }
    public Vector3 lastHitPoint { get; private set; }
    public float lastHitSize { get; private set; }
    public float lastHitStrength { get; private set; }

    public void OnHit(Vector3 hitPoint, float size, float strength)
    {
        hitCount++;
        lastHitPoint = hitPoint;
        lastHitSize = size;
        lastHitStrength = strength;
    }
}
