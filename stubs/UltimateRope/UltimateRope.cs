// Stand-in for the Ultimate Rope Editor asset (UltimateRope): plain replacement with only the members that src/ calls.
using UnityEngine;

/// <summary>
/// A rope between its end objects. The rope is only drawn, so regenerating it just records that it
/// happened.
/// </summary>
public class UltimateRope : MonoBehaviour
{
    // Host: how often the rope was rebuilt, so tests can see that it was.
    public int regenerateCount { get; private set; }

    public void Regenerate(bool resetNonManualSegments)
    {
        regenerateCount++;
    }
}
