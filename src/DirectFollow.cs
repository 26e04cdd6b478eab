/*
 * On Start this object is parented to leader and snapped onto its position and rotation.
 */
using UnityEngine;

public class DirectFollow : MonoBehaviour
{
	public Transform leader;
	public Transform childOffset;
	// Use this for initialization
	void Start ()
	{
		// If leader is null, this object moves to the scene root and lands at the world origin.
		transform.parent = leader;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
