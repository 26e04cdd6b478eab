using UnityEngine;

/// <summary>
/// Shotgun shell that is recycled to its box or the grab pool five seconds after it lands on the
/// ground.
/// </summary>
public class LoaderShell : MonoBehaviour {

	public float startTime;
	float lifeTime;
	float recycleTime = 5f;

	public Vector3 startPos;
	Quaternion startRot;
	GameObject box;
	public AudioClip[] shellFloorClips = new AudioClip[2];
	public AudioClip[] summonClips = new AudioClip[4];

	public AudioSource shellAudio;
	public AudioSource summonAudio;

	public GameObject spentShell;
	public MeshRenderer rend;
	public MeshRenderer spentRend;
	public GameObject glowObject;

	public int shellPos = 0;

	public LoadShotgun loadShotgun;

	public Material shellMat;
	public Material xRayShellMat;

	public bool inGun = false;
	public bool grabber = false;
	public bool gold= false;
	public bool spent = false;
	public bool OnGround = false;

	void Start () {
		//Get Mesh render here.

		if (spentRend == null) {
			spentRend = spentShell.GetComponent<MeshRenderer> ();
		}

		rend = GetComponentInChildren<MeshRenderer> ();

		shellAudio.spatialize = true;
		summonAudio.spatialize = true;

		// Box shells remember their slot and parent so ResetShell can put them back; grabber
		// shells skip this and have no box.
		if (!grabber) {
			startPos = this.transform.position;
			startRot = this.transform.rotation;
			box = this.transform.parent.gameObject;
		}
	}

	void OnCollisionEnter(Collision other){

		if (other.gameObject.tag == "duckGround") {
			//Plays shell impact on the ground, which implies the end of its lifetime.
			startTime = Time.time;
			OnGround = true;
			// Throws if shellFloorClips is empty; with the default size of 2, Range picks index 0
			// or 1.
			int random = Random.Range (0, shellFloorClips.Length);
			shellAudio.clip = shellFloorClips [random];
			shellAudio.Play ();
		}

	}

	public void SummonAudio(){

		//Plays a random summon clip.
		int random = Random.Range (0, summonClips.Length);
		summonAudio.clip = summonClips [random];
		summonAudio.Play ();

	}

	public void ResetShell(){
		//Resets the values of this shell so it can be reused.

		inGun = false;
		shellPos = 0;
		spent = false;
		OnGround = false;

		spentShell.SetActive (false);
		rend.enabled = true;

		Rigidbody rb = this.GetComponent<Rigidbody> ();
		// Kinematic so the reset shell stays put in the box until it is used again.
		rb.isKinematic = true;

		lifeTime = 0f;
		startTime = 0f;

		this.tag = "Untagged";
		this.gameObject.layer = 17;

		if (!grabber) {
			//Resets position and rotation, changing the parent to the center of the ring, to be looped again.
			this.transform.position = startPos;
			this.transform.rotation = startRot;
			this.transform.parent = box.transform;

			// Requeued last, after its state is fully reset, so whatever takes it from the queue
			// gets a fresh shell.
			loadShotgun.boxShells.Enqueue (this.gameObject);
		} else {
			//Function to add shell back to the loadShotGun system. Loops shell back into active use.
			loadShotgun.AddGrabbedShell (this.gameObject);
		}
	}



	void Update(){

		// Before the first landing startTime is 0, so lifeTime is large, but OnGround keeps it
		// from recycling.
		lifeTime = Time.time - startTime;

		//Recycles shell if left on ground for too long.
		if ((lifeTime > recycleTime) && OnGround && !inGun) {
			ResetShell ();
		}
	}
}
