// Stand-in for Kinematic Character Controller: what a KinematicCharacterMotor asks its controller for each frame.
using UnityEngine;

namespace KinematicCharacterController
{
    public interface ICharacterController
    {
        /// <summary>
        /// Changes the motor's velocity for this frame (input, gravity, jumps).
        /// </summary>
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);
    }
}
