/*
 * Ground probe result: whether any ground or stable ground was found, plus its collider and
 * normal.
 */
using UnityEngine;
namespace KinematicCharacterController
{
	public struct CharacterGroundingReport
	{
		public bool FoundAnyGround;
		public bool FoundStableGround;
		public Collider GroundCollider;
		public Vector3 GroundNormal;
	}
}
