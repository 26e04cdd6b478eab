// Stand-in for Kinematic Character Controller: a motor that moves its transform by the velocity its controller gives.
using UnityEngine;

namespace KinematicCharacterController
{
    /// <summary>
    /// Each frame while enabled: asks CharacterController for the velocity, moves the transform by
    /// it and then stands it on the ground below (a collider found by a ray cast down from
    /// 0.5 above the feet; the transform's position is the feet). There is no other
    /// collision. CharacterRigidbody is kinematic and reports the motor's velocity.
    /// </summary>
    public class KinematicCharacterMotor : MonoBehaviour
    {
        private const float GroundProbeHeight = 0.5f;
        private const float GroundSnapDistance = 0.1f;

        public ICharacterController CharacterController;

        private Rigidbody characterRigidbody;
        private Vector3 velocity;
        private bool isGrounded;

        public Rigidbody CharacterRigidbody
        {
            get { return characterRigidbody; }
        }

        public bool IsGrounded
        {
            get { return isGrounded; }
        }

        /// <summary>
        /// Moves the character to position; the next frame moves on from there.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        private void Awake()
        {
            characterRigidbody = GetComponent<Rigidbody>();
            if (characterRigidbody == null)
            {
                characterRigidbody = gameObject.AddComponent<Rigidbody>();
            }
            characterRigidbody.isKinematic = true;
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            if (deltaTime <= 0f)
            {
                return;
            }
            if (CharacterController != null)
            {
                CharacterController.UpdateVelocity(ref velocity, deltaTime);
            }
            Vector3 position = transform.position + velocity * deltaTime;
            float groundY;
            // Rising (a jump) leaves the ground; otherwise the feet are put on ground that is within
            // the probe height above them or the snap distance below.
            if (velocity.y <= 0f && FindGround(position, out groundY))
            {
                position.y = groundY;
                velocity.y = 0f;
                isGrounded = true;
            }
            else
            {
                isGrounded = false;
            }
            transform.position = position;
            characterRigidbody.velocity = velocity;
        }

        private bool FindGround(Vector3 feet, out float groundY)
        {
            groundY = feet.y;
            Vector3 origin = feet + Vector3.up * GroundProbeHeight;
            RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.down, GroundProbeHeight + GroundSnapDistance);
            bool found = false;
            float nearest = float.MaxValue;
            for (int i = 0; i < hits.Length; i++)
            {
                Collider hitCollider = hits[i].collider;
                if (hitCollider.isTrigger || IsOwnCollider(hitCollider))
                {
                    continue;
                }
                if (hits[i].distance < nearest)
                {
                    nearest = hits[i].distance;
                    groundY = hits[i].point.y;
                    found = true;
                }
            }
            return found;
        }

        private bool IsOwnCollider(Collider hitCollider)
        {
            for (Transform t = hitCollider.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
