/*
 * On start, pushes every non-static rigidbody whose collider overlaps a sphere of InteractRadius,
 * then destroys its own object 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RadialPush : MonoBehaviour {

	public float InteractRadius;
	public float PushForce;

	// Use this for initialization
	void Start () {
		StartCoroutine (Pusher());
	}
	
	IEnumerator Pusher (){
		Collider[] cols = Physics.OverlapSphere (transform.position, InteractRadius);

		foreach (Collider col in cols)
		{
			if (!col.gameObject.isStatic){
					if(col.GetComponent<Rigidbody>() != null){
						// The upward modifier of 1 also lifts objects, and the force falls to zero
						// at InteractRadius.
						col.GetComponent<Rigidbody>().AddExplosionForce(PushForce, transform.position, InteractRadius,1);
				}
			}
		}

		yield return new WaitForSeconds(0.1f);

		Destroy(this.gameObject);
		yield return null;
	}
}
