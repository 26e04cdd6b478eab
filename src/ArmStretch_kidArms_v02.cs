/*
 * Stretches an arm by scaling two joints and counter-scaling two children. When the IK target is
 * farther from the shoulder than the rest reach, the Shoulder and Elbow X scales are multiplied by
 * the ratio of target distance to live arm length. The Elbow_Scale and Hand_Scale children get the
 * inverse ratio. Otherwise all four X scales return to the values captured at Start.
 */
using UnityEngine;

public class ArmStretch_kidArms_v02 : MonoBehaviour
{
	public Transform IkTarget;
	public Transform Shoulder;
	public Transform Elbow;
	public Transform Hand;
	public Transform Elbow_Scale;
	public Transform Hand_Scale;
	private float ShoulderElbow;
	private float ElbowHand;
	private float baseArmLength;
	private float stretchValue;
	private float baseShoulderScaleX;
	private float baseElbowScaleX;
	/// <summary>
	/// Rest X scales of the counter-scaled children, restored whenever the target is back within
	/// reach.
	/// </summary>
	private float baseElbowScaleChildX;
	private float baseHandScaleChildX;
	private void Start()
	{
		this.ShoulderElbow = Vector3.Distance(this.Shoulder.position, this.Elbow.position);
		this.ElbowHand = Vector3.Distance(this.Elbow.position, this.Hand.position);
		// Rest reach, fixed at Start; the stretch test compares against this value, not the live
		// length.
		this.baseArmLength = this.ShoulderElbow + this.ElbowHand;
		this.baseShoulderScaleX = this.Shoulder.transform.localScale.x;
		this.baseElbowScaleX = this.Elbow.transform.localScale.x;
		this.baseElbowScaleChildX = this.Elbow_Scale.transform.localScale.x;
		this.baseHandScaleChildX = this.Hand_Scale.transform.localScale.x;
	}
	private void FixedUpdate()
	{
		float targetDistance = Vector3.Distance(this.IkTarget.position, this.Shoulder.position);
		float armLength = Vector3.Distance(this.Shoulder.position, this.Elbow.position) + Vector3.Distance(this.Elbow.position, this.Hand.position);
		if (targetDistance > this.baseArmLength)
		{
			this.stretchValue = targetDistance / armLength;
			// Inverse of the stretch ratio, so a child's X scale offsets its parent's where their
			// axes line up: 1.25 on the parent and 0.8 on the child multiply to 1.
			float shrink = armLength / targetDistance;
			this.Shoulder.transform.localScale = new Vector3(this.Shoulder.transform.localScale.x * this.stretchValue, this.Shoulder.transform.localScale.y, this.Shoulder.transform.localScale.z);
			this.Elbow.transform.localScale = new Vector3(this.Elbow.transform.localScale.x * this.stretchValue, this.Elbow.transform.localScale.y, this.Elbow.transform.localScale.z);
			this.Elbow_Scale.transform.localScale = new Vector3(this.Elbow_Scale.transform.localScale.x * shrink, this.Elbow_Scale.transform.localScale.y, this.Elbow_Scale.transform.localScale.z);
			this.Hand_Scale.transform.localScale = new Vector3(this.Hand_Scale.transform.localScale.x * shrink, this.Hand_Scale.transform.localScale.y, this.Hand_Scale.transform.localScale.z);
		}
		else
		{
			// Only X is reset; Y and Z are carried over from the current scale.
			this.Shoulder.transform.localScale = new Vector3(this.baseShoulderScaleX, this.Shoulder.transform.localScale.y, this.Shoulder.transform.localScale.z);
			this.Elbow.transform.localScale = new Vector3(this.baseElbowScaleX, this.Elbow.transform.localScale.y, this.Elbow.transform.localScale.z);
			this.Elbow_Scale.transform.localScale = new Vector3(this.baseElbowScaleChildX, this.Elbow_Scale.transform.localScale.y, this.Elbow_Scale.transform.localScale.z);
			this.Hand_Scale.transform.localScale = new Vector3(this.baseHandScaleChildX, this.Hand_Scale.transform.localScale.y, this.Hand_Scale.transform.localScale.z);
		}
	}
}
