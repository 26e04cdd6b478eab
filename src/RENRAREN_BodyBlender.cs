using UnityEngine;

/// <summary>
/// Held by LR_PlayerControl as its bodyBlender; it has no behaviour of its own.
/// </summary>
public class RENRAREN_BodyBlender : MonoBehaviour
{
}
