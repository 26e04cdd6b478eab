using UnityEngine;

/// <summary>
/// Referenced by BaseGrabbable as the grabbable's smoothFollow; it has no behaviour of its own.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
}
