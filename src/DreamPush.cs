/*
 * Gives its Rigidbody one push and spin along its forward axis at Start, scaled by thrust and
 * rotate, with gravity off.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (Collider))]
public class DreamPush : MonoBehaviour {
    public float thrust = 3f;
    public float rotate = 3f;
	// Use this for initialization
	void Start () {
        Rigidbody rigidBody = GetComponent<Rigidbody>();
        rigidBody.useGravity = false;
        rigidBody.AddForce(transform.forward * thrust);
        rigidBody.AddTorque(transform.forward * rotate);
    }
}
