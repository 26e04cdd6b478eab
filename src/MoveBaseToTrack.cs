/*
 * Keeps BasePos at its starting spot while TrackedObject stays within MaxDistance of that spot,
 * and otherwise moves it to a point MaxDistance from TrackedObject. Start builds three helper
 * transforms that Update reads. They are an anchor holding BasePos's first position, a pivot
 * riding on TrackedObject, and an offset point hanging from the pivot.
 */
using UnityEngine;

public class MoveBaseToTrack : MonoBehaviour {
	public Transform TrackedObject,BasePos;
	private Transform OrgPos,PointAtTarget,OffsetPos;
	
	public float MaxDistance = 0.3f;

	// Use this for initialization
	void Start () {
		
		OrgPos = new GameObject("OrgPos").transform;
		OrgPos.position = BasePos.position;
		// Parented under BasePos's parent, so the anchor moves with that parent and not with
		// BasePos.
		OrgPos.parent = BasePos.parent;
		
		PointAtTarget = new GameObject("PointAtTarget").transform;
		PointAtTarget.parent =TrackedObject;
		PointAtTarget.position = TrackedObject.position;
		// The pivot's PointAtTarget component is given the anchor as its LookAtTarget.
		PointAtTarget LookBack = PointAtTarget.gameObject.AddComponent<PointAtTarget>();
		LookBack.LookAtTarget = OrgPos;

		
		OffsetPos = new GameObject("OffsetPos").transform;
		OffsetPos.parent = PointAtTarget;
		OffsetPos.rotation = PointAtTarget.rotation;
		OffsetPos.position = PointAtTarget.position;
		// Setting localPosition last replaces the position copied above. The copied rotation
		// leaves the offset point aligned with the pivot, MaxDistance along its local z axis.
		OffsetPos.localPosition = new Vector3(0,0,MaxDistance);
		
		
		
	}


	// Update is called once per frame
	void Update () {
	
		// With MaxDistance 0.3, a distance of 0.2 pins BasePos to the anchor, while 0.5 moves it
		// to the offset point.
		if(Vector3.Distance(TrackedObject.position,OrgPos.position) <= MaxDistance)
			BasePos.position = OrgPos.position;
		else 
			BasePos.position = OffsetPos.position;
			
	}
}
