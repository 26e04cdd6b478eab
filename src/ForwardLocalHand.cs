/*
 * Copies forwardHandCenter's world position, not rotation, to this object each frame.
 */
using UnityEngine;

public class ForwardLocalHand : MonoBehaviour
{

    public GameObject forwardHandCenter;

    private void Update()
    {
        transform.position = forwardHandCenter.transform.position;
    }
}
