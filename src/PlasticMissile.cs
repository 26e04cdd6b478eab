/*
 * Holds references to a missile's collider and rigidbody, with no behavior.
 */
using UnityEngine;

public class PlasticMissile : MonoBehaviour {
	public Collider myCollider;
	public Rigidbody myRigidbody;
}//end class
