/*
 * Runs one attacking duck from launch to reset. Start caches the parent's pose and randomizes the
 * flight animation; Update turns the shot flag into ShotForwardDuck; a shotgun touch faster than
 * threshold slaps the duck dead. Shot and crash deaths hide the live mesh and drop a separate
 * deadBird, then WaitForDeath hides parentObject and calls ResetDuck, which restores the pose and
 * reports DuckAttackFinished to the boss dog. featherCheck limits the slow-touch feather puff and
 * sound to one per life.
 */
using ChobiAssets.KTP;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ForwardDuck : MonoBehaviour {


    public Rigidbody rb;
	public AudioSource parentAudio;
	public AudioSource audio;
	public Animator anim;
	public AudioClip[] meleeClips = new AudioClip[3];
	public AudioClip[] startClips = new AudioClip[2];
	public bool dead = false;
	public float startTime;
	public float lifeTime;
	public float deathTime;
    public GameObject parentObject;
	public Vector3 initialPos;
	public Quaternion initialRot;
	public ControllerAssign contAssign;
	public NPC_Control_Dog_Gameworld_Boss bossDogLogic;
    /// <summary>
    /// Controller speed a shotgun touch must exceed to kill the duck.
    /// </summary>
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
    private GameObject contrail;


	// Use this for initialization
	void Start () {
        contrail = GetComponentInChildren<TrailRenderer>().gameObject;


        if (bossDogLogic == null) {
			bossDogLogic = FindObjectOfType<NPC_Control_Dog_Gameworld_Boss> ();
		}

		if (contAssign == null) {
			contAssign = GameObject.FindWithTag ("Player").GetComponent<ControllerAssign> ();
		}

		if (rb == null) {
			rb = GetComponent<Rigidbody> ();
		}
        // The parent's pose is reused by ResetDuck for both this transform and parentObject.
        initialPos = transform.parent.position;
        initialRot = transform.parent.rotation;
		PlayDuckAudio ();
		// Both arguments are ints, so Random.Range returns 0 or 1 and the rounding changes
		// nothing: blend is exactly 0 or 1.
		float rand = Random.Range (0, 2);
		rand = Mathf.RoundToInt (rand);
		anim.SetFloat ("blend", rand);
		// Float overload, so any speed from 0.8 to 1.2.
		float animSpeed = Random.Range (animSpeedMin, animSpeedMax);
		anim.speed = animSpeed;
        contrail.SetActive(true);

    }

	public void PlayDuckAudio (){
		int rand = Random.Range (0, 2);
		audio.clip = startClips [rand];
		parentAudio.Play ();
	}

	IEnumerator WaitForSound (float seconds){
		yield return new WaitForSeconds (seconds);
		PlayDuckAudio ();
	}
	
	// Update is called once per frame
	void Update () {
        // When shot is set, this clears the flag and calls ShotForwardDuck once.
        if (shot){
			shot = false;
			ShotForwardDuck ();
		}
	}

	private void OnCollisionEnter(Collision other){
		// Touches are ignored until controllers are ready; speed comes from the rear controller.
		if (ControllerAssign.controllersReady) {
			var device = SteamVR_Controller.Input ((int)contAssign.rearController.index);
			if (other.gameObject.tag == "shotgun") {
					// This is the velocity's magnitude: (0.3, 0.4, 0) gives 0.5, which does not
					// exceed 0.5, so that touch takes the feather branch.
					float currMag = Vector3.Distance (Vector3.zero, device.velocity);
					if (currMag > threshold) {
						Effect eff = ObjectPool.instance.GetObjectForType ("Glitch_hit_Duck");
						eff.transform.position = transform.position;
						eff.StartEffect ();
						if (featherCheck < 1) {
							Effect eff2 = ObjectPool.instance.GetObjectForType ("DuckFeather_dark_Poof");
							eff2.transform.position = transform.position;
							eff2.StartEffect ();
							// 0 to 2, matching the three melee clips.
							int rand = Random.Range (0, 3);
							parentAudio.clip = meleeClips [rand];
							parentAudio.Play ();
							featherCheck = 1;
						}
						SlapDeath ();
					dead = true;

					}
				else if (featherCheck < 1) {
						int rand = Random.Range (0, 3);
						parentAudio.clip = meleeClips[rand];
						parentAudio.Play ();
						Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_dark_Poof");
						eff.transform.position = transform.position;
						eff.StartEffect ();
					featherCheck = 1;
				}
				}
			
		}
	}

	public void CrashedForwardDuck(){
		parentAudio.Stop ();
		StartCoroutine (WaitForDeath (0.2f));
		dead = true;
        contrail.SetActive(false);
        // Rotation is set while still parented, so it is relative to the duck; unparenting then
        // keeps the body's world pose when the duck is hidden and moved back.
        deadBird.transform.localEulerAngles = new Vector3(0, -90, 0);
        duckMesh.enabled = false;
		deadBird.transform.position = transform.position;
		deadBird.transform.parent = null;
		deadBird.SetActive (true);

		if (featherCheck < 1) {
			Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_dark_Poof");
			eff.transform.position = transform.position;
			eff.StartEffect ();
			int rand = Random.Range (0, 3);
			audio.clip = meleeClips [rand];
			audio.Play ();
        }
	}

	public void ShotForwardDuck (){
		parentAudio.Stop ();
		// WaitForFreeze releases the body after 1 s, so it falls for about a second before this
		// reset at 2 s.
		StartCoroutine (WaitForDeath (2f));

		dead = true;
        contrail.SetActive(false);
        Effect eff = ObjectPool.instance.GetObjectForType ("DuckFeather_dark_Poof");
		eff.transform.position = transform.position;
		eff.StartEffect ();
		duckMesh.enabled = false;
		deadBird.transform.position = transform.position;
		deadBird.transform.parent = null;
		deadBird.SetActive (true);

		int rand = Random.Range (0, 3);
		audio.clip = meleeClips [rand];
		audio.Play ();
		StartCoroutine (WaitForFreeze ());
    }

	/// <summary>
	/// Switches the dead body from kinematic to gravity-driven physics.
	/// </summary>
	IEnumerator WaitForFreeze(){
		yield return new WaitForSeconds (1f);
		deadBirdAnim.SetTrigger ("unFreeze");
		deadBirdRB.useGravity = true;
		deadBirdRB.isKinematic = false;
	}

	  /// <summary>
	  /// A slap skips the dead body: the parent is hidden and the duck reset at once.
	  /// </summary>
	  void SlapDeath (){
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		rb.useGravity = false;
		lifeTime = 0f;
		dead = true;
		parentObject.SetActive (false);
		ResetDuck ();
	}

	IEnumerator WaitForDeath (float seconds){
		yield return new WaitForSeconds (seconds);
		Vector3 tempPos = localImprintObject.transform.position;
        // Only z is replaced, with 5.3; x and y come from localImprintObject.
        tempPos.z = 5.3f;
        localImprint.transform.position = tempPos;
		localImprintObject.SetActive (true);
		rb.angularVelocity = Vector3.zero;
		rb.velocity = Vector3.zero;
		rb.useGravity = false;
		lifeTime = 0f;
		dead = true;
		parentObject.SetActive (false);
		ResetDuck ();
	}

	/// <summary>
	/// Undoes the death steps: deadBird goes back under this object, hidden and kinematic, and the
	/// live mesh returns.
	/// </summary>
	public void ResetDuck(){
        contrail.SetActive(true);
		bossDogLogic.DuckAttackFinished ();
		anim.enabled = true;
		featherCheck = 0;

		rb.useGravity = false;
		dead = false;
		float rand = Random.Range (0, 2);
		rand = Mathf.RoundToInt (rand);
		anim.SetFloat ("blend", rand);
		float animSpeed = Random.Range (animSpeedMin, animSpeedMax);
		anim.speed = animSpeed;
		// The poof spawns where the dead body lies, before it is moved back.
		Effect eff = ObjectPool.instance.GetObjectForType ("PoolDuck_poof");
		eff.transform.position = deadBird.transform.position;
		eff.StartEffect ();
		duckMesh.enabled = true;
		deadBird.SetActive (false);
		deadBird.transform.parent = gameObject.transform;
		deadBird.transform.localPosition = Vector3.zero;
		deadBird.transform.localEulerAngles = new Vector3(0, -90, 0);
		deadBirdRB.useGravity = false;
		deadBirdRB.isKinematic = true;
		transform.position = initialPos;
		transform.rotation = initialRot;

        // parentObject gets the position only, not the rotation.
        parentObject.transform.position = initialPos;
	}



}
