using UnityEngine;
using System.Collections;

/******************************************************
 * Moves attached object to a locked position using physics.
 * Satisfies wants at fixed steps to avoid teleportation and spazzing.
 * NEEDS a target transform to be assigned and fixedDeltaTime.
 * Steps:
 * Get the needed forces for next fixed update.
 * Punish if needed.
 * Apply Force.
 * As well as lock rotation if needed.
 * 
 * perfectVelocity = (pos needed to reach pos in 1 fixed update) (m/s)
 * Adjust perfectVelocity by linear dampaning before making force
 * desiredForce = (perfectVelocity - velocity * Time.fixedDeltaTime) * mass; Could be zero if the laser is within a perfect distance to the target from the start. (N/s)
 * if above max then 
 *  punish
 *  limited = adjust the forceRequested to obtain no more than maxForce punished.
 * else
  *  limited = determined force that was returned.
 * Apply limited as a force, factor in scale to be safe.
 *
 *****************************************************/

public class PhysicalFollowPosition : MonoBehaviour {

	Rigidbody rb;

	[Tooltip("Target transform for object to physically follow.")]
	public Transform targetPos;

	[SerializeField]
	[Tooltip("Vector3 of the total velocity required to get to the targetPos at the next fixed step not factoring in mass or timeScale (meters/fixedDeltaTime)")]
	Vector3 perfectVelocity;

	[SerializeField]
	[Tooltip("Vector3 of the additional force required to get to the targetPos at the next fixed step factoring in mass (Newtons/fixedDeltaTime)")]
	Vector3 desiredForce;

	[SerializeField]
	[Tooltip("Vector3 of the force that is applied (Newtons/fixedDeltaTime)")]
	Vector3 determinedForce;

	[Space(10)]
	[SerializeField]
	[Tooltip("Float of positinal force desired by TargetPos to fully translate by next fixed step. (Newtons)")]
	float desiredMag;

	[Tooltip("The Maximum positional force the TargetPos can request (Newtons)")]
	public float maxforce = 5;
	[Tooltip("Limits 'bounciness'. Use this instead of drag. (v = v * 1-linearDamp * fixedDeltaTime)")]
	public float linearDamp = 5;

	//Anti Spazll
	[Space(10)]
	[SerializeField]
	[Tooltip("Current over input punishment multiplier.")]
	float syncPunish;

	[Tooltip("Minimum punishment multiplier (0-1)")]
	[Range(0, 1)]
	public float maxPunish = .8f;

	//Rotation lock
	[Space(10)]
	[Tooltip("Move rotation to match Target Pos every fixedUpdate")]
	public bool followRotation;
	Quaternion fromToRot; 

	void Start () {
		// A Rigidbody on this object is required, because every FixedUpdate uses rb.
		rb = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Velocity is damped before the force is worked out, so the force only makes up what the
	/// damping removed. Reordering changes the result.
	/// </summary>
	void FixedUpdate () {

		// Limit velocities, not forces. Drag pushes back after the fact every step, physically wrong.
		rb.velocity *= (1f - Time.fixedDeltaTime * linearDamp);

		// Perfect Velocity not affected by mass, but rather pushes the rigidbody towards the needed position on next fixed step.
		perfectVelocity = targetPos.transform.position - rb.position;

		//(Newtons/fixedStep) Subtract already aquired velocities from perfect , multiply by mass to get the needed force.
		desiredForce = (perfectVelocity - rb.velocity * Time.fixedDeltaTime) * rb.mass;

		//Magnitude of request (N) (113,.000,000 as touching)
		desiredMag = desiredForce.magnitude / Time.fixedDeltaTime;

		fromToRot = Quaternion.FromToRotation(transform.up, targetPos.up);

		if (desiredMag > maxforce) {
			//Punish Syncing if too difficult.
			syncPunish = (maxforce + 1000) / (desiredMag + 1000); //Flub so we don't spazll every single time we use the max amplitude.
			// The multiplier is held between maxPunish and 1. For example, maxforce 5 and
			// desiredMag 200 give 1005/1200 ≈ 0.84, which is kept. Any request above about 1250 N
			// gives less than 0.8 and is clamped to 0.8.
			syncPunish = Mathf.Clamp (syncPunish, maxPunish, 1);


			//Get the desired force limited to the modified max force.
			determinedForce = Vector3.ClampMagnitude(desiredForce, maxforce * Time.fixedDeltaTime * syncPunish);

		} else {//Give the full desired force since it is acceptable.
					 determinedForce = desiredForce;
					 // Reset to 1 so the inspector shows that no punishment is applied.
					 syncPunish = 1;

		}
		//Apply the limited force
		rb.AddForce (determinedForce / Time.fixedDeltaTime * Time.timeScale, ForceMode.Impulse);


		//Rotator Shape
		if (followRotation) {
			// Rotation snaps to the target every step and ignores the force limits above.
			rb.MoveRotation (targetPos.rotation);
		}
	}

	/// <summary>
	/// Must be started with StartCoroutine. It turns rotation following back on after 0.2 s of
	/// scaled time.
	/// </summary>
	public IEnumerator PauseRot()
	{
		yield return new WaitForSeconds(.2f);
		followRotation = true;
	}
}
