using UnityEngine;

// Drives a rigidbody toward a target transform using clamped, damped forces and torques
// (e.g. for VR controllers).
// http://forum.unity3d.com/threads/best-script-to-control-a-rigidbody-as-a-controller-using-forces.95133/

[RequireComponent(typeof(Rigidbody))]
public class PhysicalFollower : MonoBehaviour {

	private Rigidbody rb;

	public Transform targetTransform; // Our target Position

	public float linearForcePerSecond = 5000f; // Max Linear Force applied by our spring
	public float angularForcePerSecond = 1000f; // Max Angular Force applied by our spring

	public float linearDampening; // Damping of our spring on the linear axis (the XYZ)
	public float angularDampening; // Damping of our spring on the angular axis

	// Use this for initialization
	void Awake () {
		rb = GetComponent<Rigidbody> ();
	}
	
	/// <summary>
	/// targetTransform must be assigned before the first physics step.
	/// </summary>
	public void FixedUpdate() {
		UpdatePhysicalPosition( rb,                   // This, the rigidbody being driven.
		 	                    targetTransform.position,
                                targetTransform.rotation,
                                linearForcePerSecond,
                                angularForcePerSecond     );
    }

	public void UpdatePhysicalPosition( Rigidbody rb,
		                                Vector3 targetPosition,
		                                Quaternion targetRotation, 
		                                float linForcePerSecond,
		                                float angForcePerSecond
		) {
		
		// Forces are applied as impulses

		// Calculating Linear Force
		float m_linForce = linForcePerSecond * Time.fixedDeltaTime;// This number needs to be *fast*, it's our linear force maximum

		// How much gravity are we going to have to counteract.
		Vector3 m_gError = Physics.gravity * Time.fixedDeltaTime;

		// Subtracting the gravity step means the damping term also cancels the velocity gravity
		// will add this step, so a body at rest on target stays put. The result is clamped to the
		// per-step force budget.
		Vector3 m_velDamp = Vector3.ClampMagnitude ( ( -rb.velocity - m_gError ) * rb.mass, m_linForce );
		// Our Normal Velocity, clamped to the max Force

		// Calculating Acceleration:	
			// X = Distance / dt * Mass
			// Clamp it to the remaining force as well.
        Vector3 m_posError = Vector3.ClampMagnitude ( ( ( targetPosition - rb.transform.position ) 
                                           / Time.fixedDeltaTime
                                           * rb.mass ), 
                                           m_linForce - m_velDamp.magnitude ); // max length - damping (the velocity requested)
                                                                               // As we may be going too fast for the required acceleration


		Vector3 m_force = Vector3.ClampMagnitude( m_posError + ( m_velDamp ), m_linForce ) 
                                                   * ( 1.0f - Time.deltaTime * linearDampening );
		// The distance with damping, clamped to the max force
		// with dampening multiplied into a 1.00 subtraction

		rb.AddForce( m_force, ForceMode.Impulse ); // Our summation of the Position + Velocity

		// Let's speed over to angular.
		float angForce = angForcePerSecond * Time.fixedDeltaTime;

				Vector3 axisDirection    = targetRotation * Vector3.right;   // The right vector of our rotation target.
				
				Vector3 zAxisDirection    = targetRotation * Vector3.forward;   // The forward vector of our rotation target.
				
				Vector3 aAxisDirection    = targetRotation * Vector3.up;   // The up vector of our rotation target.
				
			Vector3 crossRight = Vector3.Cross ( rb.transform.right, axisDirection );
			Vector3 crossForward = Vector3.Cross ( rb.transform.forward, zAxisDirection);
			Vector3 crossUp = Vector3.Cross ( rb.transform.up, aAxisDirection );


			// Cross of two unit vectors has magnitude sin(angle), so Asin gives the angle only up
			// to 90 degrees. Past that the angle shrinks again, so a target turned nearly
			// backwards gets a small correction.
			float angleRight = Mathf.Asin ( Mathf.Min ( crossRight.magnitude, 1f ) ); // amount of rotation in radians
			float angleForward = Mathf.Asin ( Mathf.Min ( crossForward.magnitude, 1f ) ); // amount of rotation in radians
			float angleUp = Mathf.Asin ( Mathf.Min ( crossUp.magnitude, 1f ) ); // amount of rotation in radians

			// Dividing by the step gives the angular velocity needed to close the gap in one fixed
			// step.
			Vector3 normA= crossRight.normalized * ( angleRight / Time.fixedDeltaTime );
			Vector3 normB= crossForward.normalized * ( angleForward / Time.fixedDeltaTime ); // our distances
			Vector3 normC= crossUp.normalized * ( angleUp / Time.fixedDeltaTime ); // normalized.

			Quaternion tensorRotation = rb.transform.rotation * rb.inertiaTensorRotation;

			// Only the right and forward corrections are averaged; the up correction is computed
			// but does not drive the torque.
			Vector3 normT = Vector3.Scale ( Vector3.one * 0.5f, ( normA + normB ) ); // Average of the right and forward corrections
				
				// Current angular momentum, computed in the inertia tensor's principal frame and
				// rotated back to world space, so its size matches the torque budget units.
				Vector3 currentTorque = Vector3.ClampMagnitude 
				            ( tensorRotation * Vector3.Scale ( rb.inertiaTensor, ( Quaternion.Inverse ( tensorRotation ) * rb.angularVelocity ) ), angForce );
				// The corrective torque gets only what the current momentum leaves of the budget,
				// e.g. 1000 per second at 0.02 s gives 20, and if 15 is already used, 5 remains.
				normT = tensorRotation * Vector3.ClampMagnitude 
					( Vector3.Scale ( rb.inertiaTensor, ( Quaternion.Inverse ( tensorRotation ) * normT ) ), ( angForce - currentTorque.magnitude ) );
		
		// Correction minus current momentum, clamped again, so the body is never pushed past the
		// per-step angular limit.
		rb.AddTorque ( Vector3.ClampMagnitude ( normT - currentTorque, angForce ), ForceMode.Impulse ) ;

	}
}
