using UnityEngine;

public class ProjectPosition : MonoBehaviour
{
	public Transform TargetPosition;
	public Transform LookAtTarget;
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// The shadow sits at ground height directly under the target.
		transform.position = new Vector3(TargetPosition.position.x, 0, TargetPosition.position.z);

		// Only x and z are used, so the heading stays level and rotates only about Vector3.up.
		transform.rotation = Quaternion.LookRotation(new Vector3(LookAtTarget.position.x, 0, LookAtTarget.position.z) - new Vector3(TargetPosition.position.x, 0, TargetPosition.position.z),Vector3.up);
	}
}
