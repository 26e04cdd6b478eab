/*
 * Stretches an arm rig when its IK target moves past the rest reach, which is measured once at
 * Start. On every physics step past that reach, the shoulder's X scale is multiplied by the
 * overreach ratio and the hand's X scale by its inverse. Within reach, both snap back to their
 * rest X scales.
 */
using UnityEngine;

public class ArmStretch_kidArms : MonoBehaviour
{
	public Transform IkTarget;
	public Transform Shoulder;
	public Transform Elbow;
	public Transform Hand;
	private float ShoulderElbow;
	private float ElbowHand;
	private float baseArmLength;
	private float stretchValue;
	private float baseShoulderScaleX;
	private float baseHandScaleX;
	private void Start()
	{
		this.ShoulderElbow = Vector3.Distance(this.Shoulder.position, this.Elbow.position);
		this.ElbowHand = Vector3.Distance(this.Elbow.position, this.Hand.position);
		this.baseArmLength = this.ShoulderElbow + this.ElbowHand;
		this.baseShoulderScaleX = this.Shoulder.transform.localScale.x;
		this.baseHandScaleX = this.Hand.transform.localScale.x;
	}
	private void FixedUpdate()
	{
		float targetDistance = Vector3.Distance(this.IkTarget.position, this.Shoulder.position);
		// Measured live, so it already includes any stretch applied on earlier steps.
		float armLength = Vector3.Distance(this.Shoulder.position, this.Elbow.position) + Vector3.Distance(this.Elbow.position, this.Hand.position);
		if (targetDistance > this.baseArmLength)
		{
			// For example, a target distance of 1.2 and an arm length of 1.0 give stretchValue 1.2
			// and shrink of about 0.833. Both factors multiply the scale as it stands now, not the
			// stored base scale.
			this.stretchValue = targetDistance / armLength;
			float shrink = armLength / targetDistance;
			this.Shoulder.transform.localScale = new Vector3(this.Shoulder.transform.localScale.x * this.stretchValue, this.Shoulder.transform.localScale.y, this.Shoulder.transform.localScale.z);
			this.Hand.transform.localScale = new Vector3(this.Hand.transform.localScale.x * shrink, this.Hand.transform.localScale.y, this.Hand.transform.localScale.z);
		}
		else
		{
			this.Shoulder.transform.localScale = new Vector3(this.baseShoulderScaleX, this.Shoulder.transform.localScale.y, this.Shoulder.transform.localScale.z);
			this.Hand.transform.localScale = new Vector3(this.baseHandScaleX, this.Hand.transform.localScale.y, this.Hand.transform.localScale.z);
		}
	}
}
