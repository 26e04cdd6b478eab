using UnityEngine;

/// <summary>
/// Keeps its hand on the follow object the scene gives it; LR_PlayerControl and FPS_PlayerInput turn
/// it off while they move the hand themselves and on again after.
/// </summary>
public class parentFollow : MonoBehaviour
{
    // The follow object we keep the hand on
    public Transform target;

    // After Update and the coroutines have moved the follow object this frame
    void LateUpdate()
    {
        if (!target)
            return;
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
