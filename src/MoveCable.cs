using UnityEngine;

public class MoveCable : MonoBehaviour {
	public GameObject joint;
	public Rigidbody body;

	// Use this for initialization
	void Start () {
		// Without a joint, body stays as assigned in the inspector, which Update may still drive.
		if (joint == null){
			return;
		}
		else{
			body = joint.GetComponent<Rigidbody>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (body == null){
			return;
		}
		else{
			// MovePosition and MoveRotation let the physics step move the rigidbody toward this
			// transform instead of teleporting it.
			body.MovePosition(transform.position);
			body.MoveRotation(transform.rotation);
		}
	}
}
