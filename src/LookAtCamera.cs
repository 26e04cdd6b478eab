using UnityEngine;

public class LookAtCamera : MonoBehaviour {
	public Transform hmdTrackedObject;
	
	// Use this for initialization
	void Start () {
		SteamVR_Camera b = FindObjectOfType<SteamVR_Camera>();
		hmdTrackedObject = b.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(hmdTrackedObject != null)
		{
			// Points from the headset to this object, so the forward axis faces away from the
			// viewer.
			Vector3 rot = transform.position - hmdTrackedObject.position;
			transform.rotation = Quaternion.LookRotation(rot, Vector3.up);
		}
	}
}
