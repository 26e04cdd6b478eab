/*
 * On each collision, reflects the direction from the start position to the first contact about its
 * normal, stores current position minus that reflection in newDir, and logs it.
 */
using UnityEngine;

public class BounceLaser : MonoBehaviour {

	//positions
	private Vector3 prevPoint;

	//RayDirections
	private Vector3 rayDir;
	public Vector3 newDir;

	// Use this for initialization
	void Start () {
		prevPoint = this.transform.position;
	}
	
	void OnCollisionEnter(Collision col){
		Vector3 currentDir = prevPoint - this.transform.position;
		rayDir = Vector3.Reflect((col.contacts[0].point - prevPoint).normalized ,col.contacts[0].normal );
		newDir = (this.transform.position- rayDir);

		print(currentDir + "currentDirection" + newDir + "new Direction");


	}

}
