/*
 * Stretches an arm by moving joints instead of scaling them. Past the rest reach, the hand's and
 * elbow's local positions are multiplied by the ratio of target distance to live arm length.
 * Within reach, both return to the local positions saved at Start.
 */
using UnityEngine;

public class ArmStretch_v04 : MonoBehaviour
{
	public Transform IkTarget;
  public Transform Shoulder;
	public Transform Elbow;
	public Transform Hand;
	private float ShoulderElbow;
	private float ElbowHand;
	private float baseArmLength;
	private float stretchValue;
	private Vector3 handRestLocalPosition;
	private Vector3 elbowRestLocalPosition;
  
	private void Start()
	{
		this.ShoulderElbow = Vector3.Distance(this.Shoulder.position, this.Elbow.position);
		this.ElbowHand = Vector3.Distance(this.Elbow.position, this.Hand.position);
		this.baseArmLength = this.ShoulderElbow + this.ElbowHand;
		this.handRestLocalPosition = this.Hand.localPosition;
		this.elbowRestLocalPosition = this.Elbow.localPosition;
	}
	private void FixedUpdate()
	{
		float targetDistance = Vector3.Distance(this.IkTarget.position, this.Shoulder.position);
		float armLength = Vector3.Distance(this.Shoulder.position, this.Elbow.position) + Vector3.Distance(this.Elbow.position, this.Hand.position);
		
		if (targetDistance > this.baseArmLength)
		{
			this.stretchValue = targetDistance / armLength;

            // Scaling a local position lengthens the offset from its parent; for example, a ratio
            // of 1.1 moves a hand at local (0.3, 0, 0) to (0.33, 0, 0).
            Hand.localPosition *= this.stretchValue;
            Elbow.localPosition *= this.stretchValue;
		}
		else
		{
			this.stretchValue = 1f;
			this.Hand.localPosition = this.handRestLocalPosition;
			this.Elbow.localPosition = this.elbowRestLocalPosition;
		}
	}
}
