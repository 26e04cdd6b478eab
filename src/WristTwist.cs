/*
 * Each frame sets the twist joint's rotation to the wrist's y and z and half its w, keeping its
 * own x.
 */
using UnityEngine;

public class WristTwist : MonoBehaviour
{
	public Transform twistJoint;

	public Transform wristJoint;

	private void Update()
	{
		twistJoint.localRotation = new Quaternion(twistJoint.localRotation.x, wristJoint.localRotation.y, wristJoint.localRotation.z, wristJoint.localRotation.w * 0.5f);
	}
}
