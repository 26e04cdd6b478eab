// Stand-in for Kinematic Character Controller's example controller: walks and jumps its motor from the input it is given.
using UnityEngine;

namespace KinematicCharacterController.Examples
{
    /// <summary>
    /// SetMoveInput gives the wished direction (its length, at most 1, scales MaxMoveSpeed); Jump
    /// asks for a jump, done on the motor's next step if it stands on ground. In the air the
    /// character keeps its horizontal input and falls by Gravity (a downward acceleration).
    /// While disabled it gives the motor no velocity. It needs its motor on the same object.
    /// </summary>
    public class ExampleCharacterController : MonoBehaviour, ICharacterController
    {
        public KinematicCharacterMotor Motor;
        public float MaxMoveSpeed = 5f;
        public float JumpSpeed = 6f;
        public float Gravity = 20f;

        private Vector3 moveInput;
        private bool jumpRequested;

        private void Awake()
        {
            if (Motor == null)
            {
                Motor = GetComponent<KinematicCharacterMotor>();
            }
            Motor.CharacterController = this;
        }

        /// <summary>
        /// The wished move in world space: it is laid flat on the ground plane keeping its length,
        /// so a direction taken from a camera that looks down still walks at full speed.
        /// </summary>
        public void SetMoveInput(Vector3 input)
        {
            Vector3 flat = Vector3.ProjectOnPlane(input, Vector3.up);
            if (flat.sqrMagnitude < 1e-8f)
            {
                moveInput = Vector3.zero;
                return;
            }
            moveInput = Vector3.ClampMagnitude(flat.normalized * input.magnitude, 1f);
        }

        public void Jump()
        {
            jumpRequested = true;
        }

        public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
        {
            if (!isActiveAndEnabled)
            {
                currentVelocity = Vector3.zero;
                jumpRequested = false;
                return;
            }
            Vector3 horizontal = moveInput * MaxMoveSpeed;
            float vertical = currentVelocity.y;
            if (Motor.IsGrounded)
            {
                vertical = 0f;
                if (jumpRequested)
                {
                    vertical = JumpSpeed;
                }
            }
            else
            {
                vertical -= Gravity * deltaTime;
            }
            jumpRequested = false;
            currentVelocity = new Vector3(horizontal.x, vertical, horizontal.z);
        }
    }
}
