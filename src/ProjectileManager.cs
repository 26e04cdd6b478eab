/*
 * Fires and recalls the pellets of a shot. Start caches each pellet's object, body, local start
 * position and logic, then hides it. Fire unparents and launches every pellet, and ResetShot
 * stops, hides and reparents them. All four arrays are indexed by proj's length.
 */
using UnityEngine;

public class ProjectileManager : MonoBehaviour {
	public GameObject[] proj;
	public Rigidbody[] projBody;

	public Vector3[] projStartPos;

	public float timeFired;

	public Projectile[] projectileLogic;

	public float rotationAmount = 0.05f;
	private float blastForce = 34000f;

	// Use this for initialization
	void Start () {
		for (int i = 0; i < proj.Length; i++) {	
			proj [i] = GetComponentInChildren<Projectile> ().gameObject;
			projBody[i] = GetComponentInChildren<Rigidbody>();
			projStartPos[i] = proj [i].transform.localPosition;
			projectileLogic [i] = GetComponentInChildren<Projectile> ();
			proj [i].SetActive (false);

		}
	}

	public void Fire(){		
		for (int i = 0; i < proj.Length; i++) {	
			timeFired = Time.time;
			// Aims backward along this transform, offset by a random point within a sphere of
			// radius rotationAmount (0.05), then scaled by blastForce.
			Vector3 rotationVector = -transform.forward + Random.insideUnitSphere * rotationAmount;
			proj [i].SetActive (true);
			proj [i].transform.parent = null;
			projBody[i].isKinematic = false;
			projBody[i].useGravity = true;
			projBody [i].AddForce (rotationVector * blastForce);
			// Pellets count their lifetime from this moment; Projectile.Update compares it with
			// timeReset.
			projectileLogic [i].lifeStart = Time.time;
		}
	}

	public void ResetShot(){
		for (int i = 0; i < proj.Length; i++) {	
			projBody[i].velocity = Vector3.zero;
			projBody[i].angularVelocity = Vector3.zero;
			projectileLogic [i].lifeStart = 0f;
			projectileLogic [i].lifeTime = 0f;

            proj[i].SetActive(false);
            // Reparenting before restoring localPosition is what makes projStartPos, stored as a
            // local position, land the pellet back in the barrel.
            proj[i].transform.parent = transform;
            proj[i].transform.localPosition = projStartPos[i];
            proj[i].transform.localRotation = Quaternion.identity;

			

		}
	}

}
