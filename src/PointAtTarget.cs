/*
 * Each frame, rotates to face an active target, skipping frames where the offset's length is NaN
 * or infinite so LookRotation never gets it.
 */
using UnityEngine;
using DG.Tweening;

public class PointAtTarget : MonoBehaviour {
	public Transform LookAtTarget;
	void Update () {
		if(LookAtTarget != null && LookAtTarget.gameObject.activeSelf){
			Vector3 toTarget = LookAtTarget.position - this.transform.position;
			if(float.IsNaN(toTarget.magnitude) ||  float.IsPositiveInfinity(toTarget.magnitude) || float.IsNegativeInfinity(toTarget.magnitude))
			{
				return;
			}
			this.transform.rotation =Quaternion.LookRotation(toTarget);
		}
	}
}
