/*
 * Makes this Rigidbody non-kinematic when a collider with WakingTag enters its trigger.
 */
using UnityEngine;

public class EnablePhysicsWithTag : MonoBehaviour
{
    private Rigidbody selfRB;
	public string WakingTag = "dogDoll";

	// Use this for initialization
	void Start ()
    {
        selfRB = GetComponent<Rigidbody>();
	}

    private void OnTriggerEnter(Collider col)
    {
        if(col.tag == WakingTag)
        {
            // Physics stays on after this, because nothing here sets isKinematic back to true.
            selfRB.isKinematic = false;
        }
    }
}
