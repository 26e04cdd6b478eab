/*
 * Each frame, puts toFollow at toDrive's position plus offSet, using local or world space.
 */
using UnityEngine;


public class FollowPositionOffset : MonoBehaviour
{
	public Transform toFollow;
	public Transform toDrive;
	public Vector3 offSet;

	public bool localPos = true;

	// Use this for initialization
	void Start ()
	{
		// When toDrive is left empty, this object is the source.
		if (toDrive == null)
			toDrive = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Example: toDrive at (1, 2, 3) with offSet (0, 0.5, 0) puts toFollow at (1, 2.5, 3).
		// Local values are taken as they are, whatever each parent is.
		if (localPos)
			toFollow.localPosition = new Vector3(toDrive.localPosition.x + offSet.x,
				toDrive.localPosition.y + offSet.y,
				toDrive.localPosition.z + offSet.z);
		else
			toFollow.position = new Vector3(toDrive.position.x + offSet.x,
				toDrive.position.y + offSet.y,
				toDrive.position.z + offSet.z);
	}
}
