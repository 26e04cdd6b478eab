using UnityEngine;


public class FollowPosition : MonoBehaviour
{
	public Transform toFollow;
	public Transform toDrive;

	public bool localPos = true;

	// Use this for initialization
	void Start ()
	{
		if (toDrive == null)
			toDrive = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Copies toDrive's position onto toFollow every frame. toDrive defaults to this transform.
		if (localPos)
			toFollow.localPosition = toDrive.localPosition;
		else
			toFollow.position = toDrive.position;
	}
}
