using UnityEngine;

/// <summary>
/// LR_PlayerControl turns this on and off on the hands as they are posed; nothing in the project
/// sets what it follows, so it has no behaviour of its own.
/// </summary>
public class parentFollow : MonoBehaviour
{
}
