/*
 * Rigidbody interaction styles: kinematic or simulated dynamic.
 */
namespace KinematicCharacterController
{
	public enum RigidbodyInteractionType
	{
		Kinematic,
		SimulatedDynamic
	}
}
