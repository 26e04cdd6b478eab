/*
 * Spreads the hand joint's roll across two twist bones each frame. Both bones aim at the hand,
 * while their up vectors blend between the hand's up at Start and its current up, using separate
 * influence weights.
 */
using UnityEngine;

public class ArmTwist_v003 : MonoBehaviour
{
	public GameObject handJoint;
	public GameObject lowerTwistObject;
	public GameObject upperTwistObject;
	private Vector3 baseUp;
	public float lowerInfluence = 0.8f;
	public float upperInfluence = 0.5f;
	private void Start()
	{
		this.baseUp = this.handJoint.transform.up;
	}
	private void Update()
	{
		Vector3 handDirection = this.handJoint.transform.position - this.lowerTwistObject.transform.position;
		// With the defaults, 0.8 gives the lower bone most of the hand's twist and 0.5 gives the
		// upper bone half of it.
		Vector3 lowerUp = Vector3.Lerp(this.baseUp, this.handJoint.transform.up, this.lowerInfluence);
		Vector3 upperUp = Vector3.Lerp(this.baseUp, this.handJoint.transform.up, this.upperInfluence);
		Quaternion lowerRotation = Quaternion.LookRotation(handDirection, lowerUp);
		Quaternion upperRotation = Quaternion.LookRotation(handDirection, upperUp);
		this.lowerTwistObject.transform.rotation = lowerRotation;
		this.upperTwistObject.transform.rotation = upperRotation;
	}
}
