/*
 * Drives one pooled flying duck. Each physics step it moves the duck along or against its facing
 * and advances a lifetime clock; that clock decides when the duck escapes. Contacts with walls,
 * trees and water turn it around. Hits arrive through OnCollisionEnter or external calls to
 * DeathDuck, SecondaryShots and SpecialDeathDuck, and each one ends with pool.AddDuck after a
 * delay. The reflect flag is the shared state: it picks the movement sign in FixedUpdate, the
 * animator's reflect bool, and the pitch sign in FlyUp, FlyDown and EscapeDuck. OnEnable and Reset
 * restore per-life state so a pooled duck can be reused.
 */
using UnityEngine;
using System.Collections;

public class Quack : MonoBehaviour {

	public bool treeReady = true;

	[Header("Fat Duck Sub Spawns")]
	public Transform[] subSpawns; 
	public int generation;

	/// <summary>
	/// Each pair forms a ray from the first transform toward its Forw partner. The Reflect pair is
	/// read as the left ray and the plain pair as the right ray in Update and FindDistanceToWalls.
	/// </summary>
	public Transform laserEyes;
	public Transform laserEyesForw;
	public Transform laserEyesReflect;
	public Transform laserEyesReflectForw;

	public LineRenderer fatLineLeft;
	public LineRenderer fatLineRight;

	public bool dangerClose;

	/// <summary>
	/// Seconds of lifetime after which a living duck that is not an escapee or chrisDuck starts
	/// EscapeDuck from FixedUpdate.
	/// </summary>
	public float escapeTime = 15f;

	Vector3 reverseFace = new Vector3 (0f, 180f, 0f);

	[Header("Script Refs")]
	public Duck duckLogic;
	MasterGameModeControl masterGameModeControl;
	[HideInInspector]
	public PlayerScore score;
	[HideInInspector]
	public ControllerAssign contAssign;
	public DuckPool pool;
	[HideInInspector]
	public Rigidbody rb;
	[HideInInspector]
	public Animation anim;
	public Animator animator;
	[HideInInspector]
	public Vector3 ogPos;
	/// <summary>
	/// When true the duck travels along -transform.forward instead of +forward. SwitchDirection
	/// toggles it and Reset clears it.
	/// </summary>
	public bool reflect;
	public bool dead;
	public bool startRight;
	public bool waterStart;
	public bool escapee;
	public bool reflectCube;
	/// <summary>
	/// Stops MovePosition in FixedUpdate for 0.1 s after each SwitchDirection; WaitForTurn clears
	/// it.
	/// </summary>
	public bool turning;
	public bool chrisDuck;
	/// <summary>
	/// A living melee duck moves with transform.Translate in world space, ignoring reflect and
	/// turning.
	/// </summary>
	public bool meleeDuck;
	public bool spooked;
	public bool fat;
	public bool recentBounce;
	private bool flipping;
	private int check;
	public bool visDebug;


	public bool dangerCloseRight;
	public bool dangerCloseLeft;

	[HideInInspector]
	public GameObject spawnPoint;
	[HideInInspector]
	public GameObject duckChild;
	[HideInInspector]
	public GameObject target;
	[HideInInspector]
	public GameObject reflectTarget;
	[HideInInspector]
	public GameObject reflector; 
	/// <summary>
	/// Speed in units per second: OnEnable, spooking and escaping use the max, a turn uses the
	/// midpoint, and Reset picks a random value in [moveRateMin, moveRateMax].
	/// </summary>
	public float moveRate;
	public float moveRateMin = 1f, moveRateMax = 3f;
	public float startTime;
	public float lifeTime;
	public float chrisDuckLifetime;
	/// <summary>
	/// Grows by 0.1 per unpaused physics step, so it counts steps rather than seconds. Wall and
	/// tree hits zero it.
	/// </summary>
	public float wallTimer;
	[HideInInspector]
	public Transform gunTip;
	[HideInInspector]
	public SphereCollider collider;

	[HideInInspector]
	public Vector3 gunTipTemp = new Vector3(-0.58f, 1.55f, -1.7f);

	[Header("Audio Refs")]
	public AudioSource audio;
	public AudioClip[] duckHitClip, grassTakeOffClip, waterTakeOffClip, turnClip;
	public AudioClip[] duckGroundClip, duckWaterClip;
	public AudioSource turnAudio;
	public AudioClip[] meleeClips = new AudioClip[3];
	public AudioClip bubblePop;

	[Header("Animation Refs")]
	public AnimationClip deathClip;
	public RuntimeAnimatorController animController;
	public RuntimeAnimatorController reflectController;

	[Header("Pause Refs")]
	public float pauseSpeed;


	private float t;

	/// <summary>
	/// Runs on every activation, including reuse from the pool. Cached references are looked up
	/// only while null, but ogPos, startTime and moveRate are refreshed each time. Only non-fat
	/// ducks fetch the pool from the object tagged scripts; fat ducks keep the assigned one.
	/// </summary>
	private void OnEnable()
	{
		turnAudio.spatialize = true;
		audio.spatialize = true;

        if (masterGameModeControl == null)
        {
			masterGameModeControl = FindObjectOfType<MasterGameModeControl>();
        }

		if(score == null)
		{
			score = GameObject.FindWithTag("Player").GetComponent<PlayerScore>();
		}

		if(duckLogic == null)
		{
			duckLogic = GameObject.FindWithTag("scripts").GetComponent<Duck>();
		}

		if(!fat)
		{
			if (pool == null)
			{
				pool = GameObject.FindWithTag("scripts").GetComponent<DuckPool>();
			}
		}
		
		if(contAssign == null)
		{
			contAssign = GameObject.FindWithTag("Player").GetComponent<ControllerAssign>();
		}

		ogPos = transform.position;
		startTime = Time.time;

		moveRate = moveRateMax;

		if(fat && visDebug)
		{
			fatLineLeft = laserEyesReflect.GetComponent<LineRenderer>();
			fatLineRight = laserEyes.GetComponent<LineRenderer>();
		}

		if(GameObject.FindWithTag("gunTip") != null && gunTip == null)
		{
			gunTip = GameObject.FindWithTag("gunTip").transform;
		}

		// Play start sound
		int x = Random.Range(0, 2);
		// Integer Random.Range excludes its upper bound, so x and rand are 0 or 1, and each
		// take-off array needs at least two clips.
		if (x == 0)
		{
			int rand = Random.Range(0, 2);
			audio.clip = waterTakeOffClip[rand];
			audio.Play();
		} else {
			int rand = Random.Range(0, 2);
			audio.clip = grassTakeOffClip[rand];
			audio.Play();
		}

	}

    public void PulsePrimaryHand()
    {
		// Sends a 3000-microsecond SteamVR haptic pulse to the controller held as
		// contAssign.rearController.
		var shotHand = SteamVR_Controller.Input((int)contAssign.rearController.index);

		shotHand.TriggerHapticPulse(3000, Valve.VR.EVRButtonId.k_EButton_Axis0);
	}
	
	
	
	
	
	public void OnCollisionEnter(Collision other) 
	{	

		// Only a living duck is killed and scored, and only once. The pulse, feathers, melee clip,
		// death clip and gravity run on every shotgun contact, even on an already dead duck.
		if(other.gameObject.tag == "shotgun")
		{
			PulsePrimaryHand();
			if(dead == false)
			{	
				DeathDuck(transform.position);
				duckLogic.AddHit();
			}

			Effect e = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
			e.transform.position = this.transform.position;
			e.StartEffect();

			int rand = Random.Range(0, 3);
			audio.PlayOneShot(meleeClips[rand]);

			anim.clip = deathClip;
			anim.Play();

			rb.useGravity = true;
		}

		// Ground and water landings count only for dead ducks. Each plays a random clip and hands
		// the duck back to the pool two seconds later through WaterDuck.
		if(other.gameObject.tag == "duckGroundClose" && dead == true)
		{
			int rand = Random.Range(0, duckGroundClip.Length);
			audio.PlayOneShot(duckGroundClip[rand], 0.9f);

			ContactPoint contact = other.contacts[0];
			

			StartCoroutine(WaterDuck());

	
		}

		if(other.gameObject.tag == "duckGroundMid" && dead == true)
		{
			int rand = Random.Range(0, duckGroundClip.Length);
			audio.PlayOneShot(duckGroundClip[rand], 0.9f);

			ContactPoint contact = other.contacts[0];

			StartCoroutine(WaterDuck());
		}

		if(other.gameObject.tag == "water" && dead == true)
		{
			int rand = Random.Range(0, duckWaterClip.Length);
			audio.PlayOneShot(duckWaterClip[rand], 0.9f);

			ContactPoint contact = other.contacts[0];
			Vector3 pos = contact.point;
			// The splash is placed at y = -1 whatever the contact height.
			pos.y = -1f;

			Effect e = ObjectPool.instance.GetObjectForType("WaterSplash");
			e.transform.position = pos;
			e.StartEffect();

			StartCoroutine(WaterDuck());
		}

		// A living duck touching water clears waveDuck and turns around.
		if(other.gameObject.tag == "water" && dead == false)
		{
			waveDuck = false;
			SwitchDirection();
		}
	
	
		// A wall contact above y = 4 first re-pitches the duck at random. The wall timer then
		// restarts, the wall's Forcefield gets OnHit at the duck position, and the duck turns. An
		// escapee hitting a wall gets the same OnHit but is counted as a timed miss instead.
		if(other.gameObject.tag == "wall" && escapee == false)
		{ 
			waveDuck = true;
			ContactPoint contact = other.contacts[0];
			if(other.contacts[0].point.y > 4f)
			{
				ChangeForwardDir();
			}

			wallTimer = 0;
			other.gameObject.GetComponent<Forcefield> ().OnHit (transform.position, 5f, 1f);
			SwitchDirection();
		}
		else if(other.gameObject.tag == "wall" && escapee == true)
		{
			other.gameObject.GetComponent<Forcefield> ().OnHit (transform.position, 5f, 1f);
			TimeDeathDuck();
		}
	}
	public void OnTriggerEnter(Collider other) 
	{
		// Only living, non-escaping ducks react to trees: they get a random pitch, the wall timer
		// restarts, a leaf effect plays and the duck turns.
		if(other.gameObject.tag == "tree"	 && !dead && !escapee)
		{
			ChangeForwardDir();
			wallTimer = 0;
			Effect e = ObjectPool.instance.GetObjectForType("leaf_Poof");
			e.transform.position = this.transform.position;
			e.StartEffect();
			SwitchDirection();
		}
	}

	public IEnumerator WaterDuck()
	{
		yield return new WaitForSeconds(2f);
		pool.AddDuck(gameObject);
	}

	public bool waveDuck = true;

	public float minimum = -15.0F;
	public float maximum = 15.0F;

    /// <summary>
    /// Only fat ducks do work here. While above y 11 or below y 0 their pitch is set every frame to
    /// steer them back. Two 4-unit rays hit only layer 15 (mask 1 &lt;&lt; 15) and set the left and
    /// right danger flags; with visDebug the lines turn red on a hit and green otherwise.
    /// </summary>
    void Update()
    {
		if(fat == true)
		{
			if(transform.position.y > 11)
			{
                FlyDown();
            }

			if (transform.position.y < 0)
			{
                FlyUp();
			}

			Vector3 leftDir = laserEyesReflectForw.position - laserEyesReflect.position;
			RaycastHit hit;
			int mask = 1 << 15;
			if(Physics.Raycast(laserEyesReflect.position, leftDir, out hit, 4f, mask)){
				if(visDebug)
				{
					fatLineLeft.material.SetColor("_TintColor", Color.red);
				}
				dangerCloseLeft = true;
			} else {
				if(visDebug)
				{
					fatLineLeft.material.SetColor("_TintColor", Color.green);
				}
				dangerCloseLeft = false;
			}

			Vector3 rightDir = laserEyesForw.position - laserEyes.position;
			RaycastHit hitRight;
			if(Physics.Raycast(laserEyes.position, rightDir, out hitRight, 4f, mask)){
				dangerCloseRight = true;
				if(visDebug)
				{
					fatLineRight.material.SetColor("_TintColor", Color.red);
				}
			} else {
				dangerCloseRight = false;
				if(visDebug)
				{
					fatLineRight.material.SetColor("_TintColor", Color.green);
				}
			}

			if(visDebug)
			{
				fatLineLeft.SetPosition(0, laserEyesReflect.position);
				fatLineLeft.SetPosition(1, laserEyesReflectForw.position);

				fatLineRight.SetPosition(0, laserEyes.position);
				fatLineRight.SetPosition(1, laserEyesForw.position);
			}
		}
		
	}
	
	/// <summary>
	/// In Unity a negative pitch (330) tilts +forward upward. A reflected duck travels along
	/// -forward, so it needs +30 to climb; FlyDown mirrors this choice.
	/// </summary>
	private void FlyUp()
	{
		if(reflect == true)
		{
			Vector3 transformAngles = transform.eulerAngles;
			transformAngles.x = 30f;
			transform.localEulerAngles = transformAngles;
		} else 
		{
			Vector3 transformAngles = transform.eulerAngles;
			transformAngles.x = 330f;
			transform.localEulerAngles = transformAngles;
		}
	}

	
	public void FlyDown()
	{
		if(reflect == true)
		{
			Vector3 transformAngles = transform.eulerAngles;
			transformAngles.x = 330f;
			transform.localEulerAngles = transformAngles;
		} else 
		{
			Vector3 transformAngles = transform.eulerAngles;
			transformAngles.x = 30f;
			transform.localEulerAngles = transformAngles;
		}
	}

	/// <summary>
	/// Integer Random.Range(-20, 20) gives a pitch from -20 to 19 degrees; yaw and roll are kept.
	/// </summary>
	public void ChangeForwardDir()
	{
		Vector3 transformAngles = transform.eulerAngles;
		int randDir = Random.Range(-20, 20);
		transformAngles.x = randDir;
		transform.localEulerAngles = transformAngles;
	}

	/// <summary>
	/// Pitch is drawn from 5 to 19 degrees.
	/// </summary>
	public void UpwardForwardDir()
	{
		Vector3 transformAngles = transform.eulerAngles;
		int randDir = Random.Range(5, 20);
		transformAngles.x = randDir;
		transform.localEulerAngles = transformAngles;
	}

	/// <summary>
	/// Toggles reflect, mirrors it into the animator, and fires the turn trigger. Movement pauses
	/// for 0.1 s, and fat ducks are flagged recentBounce for 0.6 s. Speed drops to the midpoint of
	/// min and max; for example, 1 and 3 give 2.
	/// </summary>
	void SwitchDirection()
	{
		moveRate = (moveRateMin + moveRateMax) / 2;
		int x = Random.Range(0, 2);
		// x is 0 or 1, so turnClip needs at least two clips.
		turnAudio.clip = turnClip[x];
		turnAudio.Play();
		
		if(reflect == true)
		{
			reflect = false;
			
			animator.SetBool("reflect", false);
			animator.SetTrigger("turn");
			
			turning = true;
			StartCoroutine("WaitForTurn");

			if(fat == true)
			{
				recentBounce = true;

				StartCoroutine(CoRecentBounce());
			}
			
		} else {
			reflect = true;
			
			animator.SetBool("reflect", true);
			animator.SetTrigger("turn");

			turning = true;
			StartCoroutine("WaitForTurn");

			if(fat == true)
			{
				recentBounce = true;
				
				StartCoroutine(CoRecentBounce());
			}
		}
		check = 0;
	}

	IEnumerator CoRecentBounce()
	{
		yield return new WaitForSeconds(0.6f);
		recentBounce = false;
	}

	IEnumerator WaitForTurn()
	{
		yield return new WaitForSeconds(0.1f);
		turning = false;
	}


	/// <summary>
	/// Readies a pooled duck for another life. It zeroes velocity and spin, turns gravity off and
	/// straightens duckChild. It also restarts the lifetime clock, picks a random speed and clears
	/// the dead, escapee and spooked flags.
	/// </summary>
	public void Reset()
	{
		turning = false;
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		rb.useGravity = false;
		duckChild.transform.localEulerAngles = Vector3.zero;
		
		reflect = false;
		
		check = 0;
		lifeTime = 0f;
		startTime = Time.time;
		moveRate = Random.Range(moveRateMin, moveRateMax);
		
		dead = false;
		escapee = false;
		collider.enabled = true;
		spooked = false;
	}
	
	/// <summary>
	/// Scores a miss for CLASSIC, FATDUCK or CHALLENGE; other game types score nothing. It then
	/// marks the duck dead and pools it. Because of the dead check, a later call, such as
	/// EscapeWait after a wall hit, does nothing.
	/// </summary>
	public void TimeDeathDuck()
	{
		if(dead == false)
		{	
			switch(DuckSeasonManager.instance.gameType)
			{
				case GameType.CLASSIC:
				duckLogic.AddMiss();
				break;
				case GameType.FATDUCK:
				masterGameModeControl.AddFatMiss();
				break;
				case GameType.CHALLENGE:
				masterGameModeControl.ChallengeDuckMiss();
				break;
			}
			dead = true;
			pool.AddDuck(gameObject);
		}
	}

	/// <summary>
	/// Removes the duck without scoring anything. It is pooled only when a pool reference exists.
	/// </summary>
	public void SpecialDeathDuck()
	{
		if(dead == false)
		{
			Effect e = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
			e.transform.position = this.transform.position;
			e.StartEffect();
			
			dead = true;
			if(pool != null)
			{
				pool.AddDuck(gameObject);
			}
		}
	}

	/// <summary>
	/// Gives a living, active duck a 50% chance to flee, and only once per life, since spooked
	/// stays set until Reset.
	/// </summary>
	public void SpookDuck()
	{
		if(spooked == false && gameObject.activeSelf == true)
		{	
			int rand = Random.Range(0, 2);

			if(rand == 0)
			{
				spooked = true;
				moveRate = moveRateMax;
				EscapeDuck();
			}
		}
	}

	/// <summary>
	/// Both branches face yaw 270 (-90 is the same heading). The pitch sign is chosen so the travel
	/// direction, +forward or -forward, climbs. After 8 s, EscapeWait counts a timed miss unless
	/// the duck is already dead.
	/// </summary>
	public void EscapeDuck()
	{
		int rand = Random.Range(0, 3);
		audio.clip = meleeClips[rand];
		audio.Play();

		if(reflect == true)
		{
			transform.localEulerAngles = new Vector3(30f, -90f, 0f);
			animator.SetBool("exit", true);
		} 
		if(reflect == false)
		{
			transform.localEulerAngles = new Vector3(-30f, 270f, 0f);
			animator.SetBool("exit", true);
		}

		moveRate = moveRateMax;

		StartCoroutine(EscapeWait());
		escapee = true;
	}
	
	IEnumerator EscapeWait()
	{
		yield return new WaitForSeconds(8f);
		TimeDeathDuck();
	}

	/// <summary>
	/// The impulse is 0.5 times the vector from the gun tip to the duck, so a duck twice as far is
	/// pushed twice as hard. The duck is pooled after 2 s without setting dead.
	/// </summary>
	public void SecondaryShots()
	{
		// The gun tip will sometimes just disappear, this is the failsafe 
		// It checks if it can find a gun tip and if not it just uses one from the last time the pistol was there.

		float gunForce = 0.5f;

		if(gunTip != null)
		{
			Vector3 direction = this.transform.position - gunTip.position;
			rb.AddForce(direction * gunForce, ForceMode.Impulse);
		} else 
		{
			Vector3 direction = this.transform.position - gunTipTemp;
			rb.AddForce(direction * gunForce, ForceMode.Impulse);
			print("used temp gun tip pos");
		}
		StartCoroutine(PoolSecondShotDuck());
	}

	IEnumerator PoolSecondShotDuck()
	{
		yield return new WaitForSeconds(2f);
		pool.AddDuck(gameObject);
	}

	/// <summary>
	/// Freezing position holds the duck in place while PauseDuck plays a hit clip for 0.45 s.
	/// PauseDuck then unfreezes it and throws it away from the gun tip under gravity.
	/// </summary>
	public void DeathDuck(Vector3 hitPoint)
	{
		RigidbodyConstraints constraints = RigidbodyConstraints.FreezePosition;
		rb.constraints = constraints;
		dead = true;
		animator.SetBool("shot", true);

		Effect e = ObjectPool.instance.GetObjectForType("DuckFeather_Poof");
		e.transform.position = this.transform.position;
		e.StartEffect();

		if(gunTip != null)
		{
			Vector3 direction = this.transform.position - gunTip.position;
			// Unity will not start a coroutine on an inactive GameObject, hence the activeSelf
			// check.
			if(gameObject.activeSelf == true)
			StartCoroutine(PauseDuck(direction, hitPoint));
		} else 
		{
			Vector3 direction = this.transform.position - gunTipTemp;
			StartCoroutine(PauseDuck(direction, hitPoint));
			print("used temp gun tip pos");
		}
	}

	IEnumerator PauseDuck(Vector3 direction, Vector3 hitPoint)
	{
		// Integer Random.Range gives 0 to 2, so duckHitClip needs three clips.
		int rand = UnityEngine.Random.Range(0, 3);
		audio.clip = duckHitClip[rand];
		audio.Play();
		
		yield return new WaitForSeconds(0.45f);
		RigidbodyConstraints constraints = RigidbodyConstraints.None;
		rb.constraints = constraints;
		animator.SetTrigger("death");

		if(rb != null)
		{
			rb.useGravity = true;	
			float gunForce = 2f;
			rb.velocity = Vector3.zero;
			// The velocity is cleared first so the throw is exactly twice the gun-to-duck vector.
			// For example, a duck 5 units from the tip gets an impulse of magnitude 10.
			rb.AddForce(direction * gunForce, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Casts the same two rays as Update but 7 units long, updating the danger flags. A side with
	/// no hit keeps distance 0. So left 5 and right 3 return true, left hit with right miss returns
	/// true, and both missing returns false.
	/// </summary>
	public bool FindDistanceToWalls()
	{
		float distanceToLeftwall = 0, distanceToRightwall = 0;

		Vector3 leftDir = laserEyesReflectForw.position - laserEyesReflect.position;
		RaycastHit hit;
		int mask = 1 << 15; 
		if(Physics.Raycast(laserEyesReflect.position, leftDir, out hit, 7f, mask)){
			if(visDebug)
			{
				fatLineLeft.material.SetColor("_TintColor", Color.red);
			}
			dangerCloseLeft = true;
			distanceToLeftwall = Vector3.Distance(laserEyesReflect.position, hit.point);
		} else {
			if(visDebug)
			{
				fatLineLeft.material.SetColor("_TintColor", Color.green);
			}
			dangerCloseLeft = false;
		}

		Vector3 rightDir = laserEyesForw.position - laserEyes.position;
		RaycastHit hitRight;
		if(Physics.Raycast(laserEyes.position, rightDir, out hitRight, 7f, mask)){
			distanceToRightwall = Vector3.Distance(laserEyes.position, hitRight.point);
			dangerCloseRight = true;
			if(visDebug)
			{
				fatLineRight.material.SetColor("_TintColor", Color.red);
			}
		} else {
			dangerCloseRight = false;
			if(visDebug)
			{
				fatLineRight.material.SetColor("_TintColor", Color.green);
			}
		}

		print(distanceToLeftwall + "distance to left wall" + distanceToRightwall + "distance to right wall");

		if(distanceToLeftwall > distanceToRightwall)
		{
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// wallTimer and lifeTime advance only while Duck.paused is false. lifeTime is recomputed from
	/// Time.time, so time spent paused still counts once play resumes.
	/// </summary>
	void FixedUpdate () 
	{
		if (!Duck.paused){
			wallTimer += 0.10f;
		}
		
		if (!Duck.paused){
			lifeTime = Time.time - startTime;
		}

		if(dead == false && meleeDuck == false && turning == false)
		{
			if(reflect == true)
			{
				// Inside FixedUpdate, deltaTime is the fixed step. For example, moveRate 2 with a
				// 0.02 s step moves 0.04 units.
				rb.MovePosition(transform.position - transform.forward * Time.deltaTime * moveRate);
			} 
			if(reflect == false)
			{
				rb.MovePosition(transform.position + transform.forward * Time.deltaTime * moveRate);
			}
		} 
		
		if(dead == false && meleeDuck == true)
		{
			transform.Translate(transform.forward * Time.deltaTime * moveRate, Space.World);
		}

		if(dead == false && lifeTime > escapeTime && chrisDuck == false && escapee == false)
		{
			EscapeDuck();
		}

		// A dead duck whose lifetime passes 30 s is handed to the pool here, on each step while
		// the condition holds.
		if(dead == true && lifeTime > 30f) 
		{
			pool.AddDuck(gameObject);
		}

		// A chrisDuck dies on its own after chrisDuckLifetime and is scored as a hit. DeathDuck
		// sets dead, so this happens once.
		if(dead == false && chrisDuck == true)
		{
			if(lifeTime > chrisDuckLifetime)
			{
				duckLogic.AddHit();
				DeathDuck(transform.position);
			}
		}
	}
}
