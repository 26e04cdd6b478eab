using Rewired;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>
    /// Desktop look: turns the aim axes of the Rewired player into the character's yaw and the
    /// camera's pitch, the pitch clamped to the input's MinimumX..MaximumX. The mouse axes use the
    /// input's mouse sensitivity per frame, the stick axes its joystick sensitivity in degrees per
    /// second; the saved invert flag flips the pitch. With smooth on, the turn eases in and out.
    /// Rotations set by others (focus, inspect) are kept: each call turns from where things are.
    /// </summary>
    public class MouseLook_custom : MonoBehaviour
    {
        public bool smooth;

        const float mouseScale = 0.1f;
        const float smoothSpeed = 10f;

        FPS_PlayerInput input;
        Player player;
        float yawSpeed;
        float pitchSpeed;

        /// <summary>
        /// The smoothing starts from the saved setting; character and camera are turned by
        /// LookRotation, which is handed them each call.
        /// </summary>
        public void Init(Transform character, Transform camera, FPS_PlayerInput playerInput)
        {
            input = playerInput;
            player = ReInput.players.GetPlayer(0);
            smooth = DuckSeasonManager.instance.smooth;
            yawSpeed = 0f;
            pitchSpeed = 0f;
        }

        public void LookRotation(Transform character, Transform camera, bool isMouse)
        {
            float yaw;
            float pitch;
            if (isMouse)
            {
                yaw = player.GetAxis("AimHorizontalMouse") * input.mouseSensitivity * mouseScale;
                pitch = player.GetAxis("AimVerticalMouse") * input.mouseSensitivity * mouseScale;
            }
            else
            {
                yaw = player.GetAxis("AimHorizontalJoy") * input.joySensitivity * Time.deltaTime;
                pitch = player.GetAxis("AimVerticalJoy") * input.joySensitivity * Time.deltaTime;
            }

            // Pushing up looks up, which is a negative turn about x, unless the save inverts it.
            if (!DuckSeasonManager.instance.isInverted)
            {
                pitch = -pitch;
            }

            if (smooth)
            {
                float t = Mathf.Clamp01(smoothSpeed * Time.deltaTime);
                yawSpeed = Mathf.Lerp(yawSpeed, yaw, t);
                pitchSpeed = Mathf.Lerp(pitchSpeed, pitch, t);
            }
            else
            {
                yawSpeed = yaw;
                pitchSpeed = pitch;
            }

            character.localRotation = character.localRotation * Quaternion.Euler(0f, yawSpeed, 0f);

            Vector3 angles = camera.localEulerAngles;
            // localEulerAngles come back in 0..360; 350 is a 10 degree look up.
            float currentPitch = angles.x > 180f ? angles.x - 360f : angles.x;
            angles.x = Mathf.Clamp(currentPitch + pitchSpeed, input.MinimumX, input.MaximumX);
            camera.localEulerAngles = angles;
        }
    }
}
