/*
 * Each frame, copies toFollow's rotation onto toDrive. In local mode it can mirror the rotation
 * instead.
 */
using UnityEngine;


public class FollowRotation : MonoBehaviour
{
	public Transform toFollow;
	public Transform toDrive;

	public bool isLocal;
	public bool isReversedY;

	// Use this for initialization
	void Start ()
	{
		// When toDrive is left empty, this object is the one rotated.
		if (toDrive == null)
			toDrive = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isLocal)
		{
            if (!isReversedY)
                toDrive.localRotation = toFollow.localRotation;
            else
            {
                Vector3 temp = toFollow.localRotation.eulerAngles;
                // The mirror sets yaw to 180 minus y and negates roll, so y = 30 becomes 150.
                Quaternion to = Quaternion.Euler(temp.x, -temp.y + 180f, -temp.z); 
                toDrive.localRotation =  to;
            }
		}
		else
			toDrive.rotation = toFollow.rotation;
	}
}
