/*
 * Runs one duck, moved by a parent spline mover, that dies when shot, slapped or crashed. Start
 * finds most references through the hierarchy and randomizes the flight animation. A fast shotgun
 * slap reports a hit to MasterGameModeControl and resets at once. A shot records a kill, pauses
 * the spline and drops a separate deadBird before WaitForDeath hides parentObject and resets.
 * ResetDuck restores the start pose and leaves re-enabling the trail to MasterGameModeControl.
 */
using ChobiAssets.KTP;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ForwardDuckSanity : MonoBehaviour {


    private Rigidbody rb;
    public AudioSource parentAudio;
    public AudioSource deadAudio;
    public Animator anim;
	private MasterGameModeControl masterGameModeControl;
    /// <summary>
    /// Indexed with 0 to 2 and 0 to 1 below, so these lengths of 3 and 2 must hold.
    /// </summary>
    [HideInInspector]public AudioClip[] meleeClips = new AudioClip[3];
	[HideInInspector]public AudioClip[] startClips = new AudioClip[2];
	public bool dead = false;
	public float startTime;
	public float lifeTime;
	public float deathTime;
	public GameObject parentObject;
	public Vector3 initialPos;
	public Quaternion initialRot;
	private ControllerAssign contAssign;
	private float threshold = 0.5f;
	private int featherCheck = 0;
	public bool shot = false;
	public SkinnedMeshRenderer duckMesh;
	public GameObject deadBird;
	public Rigidbody deadBirdRB;
	public Animator deadBirdAnim;
	private float animSpeedMin = 0.8f;
    private float animSpeedMax = 1.2f;
    public Transform localImprint;
    public GameObject localImprintObject;
    public FadeAlpha fAlpha;
    public TrailRenderer contrail;
    private SWS.splineMove splineMover;
    // Use this for initialization
    void Start () {
        contrail = GetComponentInChildren<TrailRenderer>();
        if (contAssign == null) {
			contAssign = GameObject.FindWithTag ("Player").GetComponent<ControllerAssign> ();
		}

		if (rb == null) {
			rb = GetComponent<Rigidbody> ();
		}

		// Overwrites any inspector value with the first AudioSource on this object or its parents.
		parentAudio = GetComponentInParent<AudioSource> ();
        initialPos = transform.parent.position;
        initialRot = transform.parent.rotation;
        if (anim == null) {
			anim = GetComponentInParent<Animator> ();
		}
		PlayDuckAudio ();

		masterGameModeControl = FindObjectOfType<MasterGameModeControl> ();
        splineMover = GetComponentInParent<SWS.splineMove>();
        // Needs a DuckSanityControl on this object or an ancestor; its object becomes
        // parentObject.
        parentObject = GetComponentInParent<DuckSanityControl>().gameObject;

        // Int arguments give 0 or 1, so blend is exactly 0 or 1.
        float rand = Random.Range (0, 2);
		rand = Mathf.RoundToInt (rand);
		anim.SetFloat ("blend", rand);
		float animSpeed = Random.Range (animSpeedMin, animSpeedMax);
		anim.speed = animSpeed;
        contrail.enabled = true;
    }

	public void PlayDuckAudio (){
		int rand = Random.Range (0, 2);
		// Picks one of the two start clips, index 0 or 1.
		parentAudio.clip = startClips [rand];
		parentAudio.Play ();
	}

	IEnumerator WaitForSound (float seconds){
		yield return new WaitForSeconds (seconds);
		PlayDuckAudio ();
	}
	
	// Update is called once per frame
	void Update () {
        if (shot){
			shot = false;
			ShotForwardDuck ();
		}
	}

	private void OnCollisionEnter(Collision other){
		// Touches count only once controllers are ready, judged by the rear controller's speed.
		if (ControllerAssign.controllersReady) {
			var device = SteamVR_Controller.Input ((int)contAssign.rearController.index);
			if (other.gameObject.tag == "shotgun") {

					float currMag = Vector3.Distance (Vector3.zero, device.velocity);
					// Speed is the velocity magnitude; at (0.6, 0, 0) the 0.6 exceeds 0.5 and the
					// duck is slapped dead.
					if (currMag > threshold) {
						Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_Poof");
						eff.transform.position = transform.position;
						eff.StartEffect ();
						// On the first fast hit of a life, a second puff and a melee clip also
						// play.
						if (featherCheck < 1) {
							Effect eff2 = ObjectPool.instance.GetObjectForType ("DuckFeather_Poof");
							eff2.transform.position = transform.position;
							eff2.StartEffect ();
							int rand = Random.Range (0, 3);
							parentAudio.clip = meleeClips [rand];
							parentAudio.Play ();
							featherCheck = 1;
						}
						SlapDeath ();
					dead = true;
					// Scored after SlapDeath, which has already reset the duck.
					masterGameModeControl.AddHitDuckSanity ();

					}
				else if (featherCheck < 1) {
						int rand = Random.Range (0, 3);
						parentAudio.clip = meleeClips[rand];
						parentAudio.Play ();
						Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_Poof");
						eff.transform.position = transform.position;
						eff.StartEffect ();
					featherCheck = 1;
				}
				}
			
		}
	}

	public void CrashedForwardDuck(){
		parentAudio.Stop ();
		// A crash resets after 0.2 s rather than 2 s.
		StartCoroutine (WaitForDeath (0.2f));
		dead = true;
        contrail.enabled = false;
        // Set while still parented, so the angle is relative to the duck; unparenting keeps the
        // body's world pose.
        deadBird.transform.localEulerAngles = new Vector3(0, -90, 0);
        duckMesh.enabled = false;
		deadBird.transform.position = transform.position;
		deadBird.transform.parent = null;
		deadBird.SetActive (true);

		if (featherCheck < 1) {
			Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_Poof");
			eff.transform.position = transform.position;
			eff.StartEffect ();
			int rand = Random.Range (0, 3);
			deadAudio.clip = meleeClips [rand];
			deadAudio.Play ();
        }
	}

	/// <summary>
	/// Each call adds one kill.
	/// </summary>
	public void ShotForwardDuck (){
		//add to sanity vision steam stats
		SteamStatsAndAchievements.instance.AddDucksKilled (1);
        //stop attacking
        if(splineMover!=null)
        splineMover.Pause(0f);
        parentAudio.Stop ();
		// WaitForFreeze drops the body after 1 s; the reset follows at 2 s.
		StartCoroutine (WaitForDeath (2f));
		dead = true;
        contrail.enabled = false;

		duckMesh.enabled = false;
		deadBird.transform.position = transform.position;
		deadBird.transform.parent = null;
		deadBird.SetActive (true);

		int rand = Random.Range (0, 3);
		deadAudio.clip = meleeClips [rand];
		deadAudio.Play ();
		StartCoroutine (WaitForFreeze ());
    }

	IEnumerator WaitForFreeze(){
		yield return new WaitForSeconds (1f);
		deadBirdAnim.SetTrigger ("unFreeze");
		deadBirdRB.useGravity = true;
		deadBirdRB.isKinematic = false;
	}

	/// <summary>
	/// A slap hides the mesh and resets at once, without deactivating parentObject, so ResetDuck
	/// shows the mesh again immediately.
	/// </summary>
	public void SlapDeath (){
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		rb.useGravity = false;
		lifeTime = 0f;
		dead = true;
		duckMesh.enabled = false;
		ResetDuck ();
	}

	IEnumerator WaitForDeath (float seconds){
		yield return new WaitForSeconds (seconds);
		Vector3 tempPos = localImprintObject.transform.position;
        // Only z is replaced, with 5.3.
        tempPos.z = 5.3f;
        localImprint.transform.position = tempPos;
		localImprintObject.SetActive (true);
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		rb.useGravity = false;
		lifeTime = 0f;
		dead = true;
		// ResetDuck does not reactivate parentObject.
		parentObject.SetActive (false);

		ResetDuck ();
	}

	public void HitTheWall(){//Player ran into the fog ball
		StartCoroutine(CoWaitAndReset());
	}

	/// <summary>
	/// Waits 1 s and resets with no death steps first.
	/// </summary>
	IEnumerator CoWaitAndReset(){
		yield return new WaitForSeconds(1);
		ResetDuck();
	}

	/// <summary>
	/// Clears dead and featherCheck and returns deadBird, hidden and kinematic, under this object.
	/// </summary>
	public void ResetDuck(){
		anim.enabled = true;
		featherCheck = 0;

		rb.useGravity = false;
		dead = false;
		float rand = Random.Range (0, 2);
		rand = Mathf.RoundToInt (rand);
		anim.SetFloat ("blend", rand);
		float animSpeed = Random.Range (animSpeedMin, animSpeedMax);
		anim.speed = animSpeed;
		// The poof appears where the body lies, before it is moved back.
		Effect eff = ObjectPool.instance.GetObjectForType ("PoolDuck_poof");
		eff.transform.position = deadBird.transform.position;
		eff.StartEffect ();
		duckMesh.enabled = true;
		deadBird.SetActive (false);
		deadBirdRB.useGravity = false;
		deadBirdRB.isKinematic = true;
		deadBird.transform.parent = gameObject.transform;
		deadBird.transform.localPosition = Vector3.zero;
		deadBird.transform.localEulerAngles = new Vector3(0, -90, 0);
        transform.position = initialPos;
        transform.rotation = initialRot;
		// parentObject gets the position but not the rotation.
		parentObject.transform.position = initialPos;
		// Trail re-enabling is handed to masterGameModeControl instead of being done here.
		masterGameModeControl.WaitAndEnableTrail (contrail);
    }



}
