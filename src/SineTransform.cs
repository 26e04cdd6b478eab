/*
 * Moves and turns this object back and forth between two local poses every frame, with position
 * and rotation on separate cycle lengths driven by the game clock.
 */
using UnityEngine;

public class SineTransform : MonoBehaviour
{
    public Vector3 firstPos;
    public Vector3 lastPos;
    private float lerpPos;
    public float durationPos;

    public Vector3 firstRot;
    public Vector3 lastRot;
    private float lerpRot;
    public float durationRot;

    void Start()
    {

    }

    private void Update()
    {
        // PingPong climbs from 0 to durationPos and back down; dividing gives 0..1, so durationPos
        // 2 at time 3 gives 1/2 = 0.5.
        lerpPos = Mathf.PingPong(Time.time, durationPos) / durationPos;
        transform.localPosition = Vector3.Lerp(firstPos, lastPos, lerpPos);

        Quaternion startRot = Quaternion.Euler(firstRot);
        Quaternion endRot = Quaternion.Euler(lastRot);

        lerpRot = Mathf.PingPong(Time.time, durationRot) / durationRot;
        transform.localRotation = Quaternion.Lerp(startRot, endRot, lerpRot);
    }
}
