/*
 * The two velocity phases: base, and standing on an interactive rigidbody.
 */
namespace KinematicCharacterController
{
	public enum MovementCalculationPhase
	{
		BaseVelocity,
		StandingInteractiveRigidbodyVelocity
	}
}
