/*
 * Each frame raycasts forward on every layer except KinChar, stretching the laser's z scale to the
 * hit distance and placing sparks at the hit.
 */
using UnityEngine;

public class LaserScaling : MonoBehaviour {
	public ParticleSystem LaserSparks;
	public float LaserRadius = 0.05f;
	public Transform LaserObject;
	public float Scaler = 1;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		LayerMask mask = LayerMask.GetMask("KinChar");
		mask = ~mask;
		Physics.Raycast(transform.position, transform.forward, out hit, 50, mask);
		// On a miss hit.distance stays zero, so the beam takes the full 50-unit ray length.
		if (hit.distance <= 0)
		{
			LaserObject.localScale = new Vector3(LaserRadius, LaserRadius, 50);
			return;
		}
		 
		LaserObject.localScale = new Vector3(LaserRadius, LaserRadius, hit.distance/Scaler);
		LaserSparks.transform.position = hit.point;
		LaserSparks.transform.rotation = Quaternion.LookRotation(hit.normal);
	}
}
