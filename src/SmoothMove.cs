/*
 * On Start, a coroutine eases the object from its current position to (5, 5, 5) over 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SmoothMove : MonoBehaviour
{
    Transform startpos, endpos;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SmoothMover(this.transform.position, new Vector3(5, 5, 5), 5));
    }

    IEnumerator SmoothMover(Vector3 startpos, Vector3 endpos, float seconds)
    {
        float t = 0f;
        while (t <= 1.0)
        {
            // t grows by 1/300 per frame at 60 fps for 5 seconds, and SmoothStep clamps t, so the
            // last step lands exactly on endpos.
            t += Time.deltaTime / seconds;
            this.transform.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return transform.position;
        }
    }
}
