/*
 * Each frame, offsets and tilts this object's local pose toward targets derived from the player's
 * aim input, easing back when the input stops. Start caches the scene's control and input
 * components and Rewired player 0. Update reads mouse or joystick aim axes depending on the active
 * input source and shrinks the limits while aiming. It does nothing while Duck.paused is set.
 */
using UnityEngine;
using Rewired;
public class WeaponSway : MonoBehaviour
{
    #region Sway Variables
    Vector3 initialPos;
    public bool rotSway;
    public bool posSway;
    #endregion

    #region Input Variables
    private Rewired.Player player; // The Rewired Player
    #endregion

    private FPS_PlayerInput playerInput;
    private FPS_PlayerControl playerControl;

    private float movementX;
    private float movementY;
    private float amount = 0.0002f;
    private float maxAmount = 0.03f;

    private float Speed = 6;
    private float rotAmount = 40f;

    void Start()
    {
        playerControl = FindObjectOfType<FPS_PlayerControl>();
        playerInput = FindObjectOfType<FPS_PlayerInput>();
        initialPos = transform.localPosition;
        player = ReInput.players.GetPlayer(0);
    }

    private void Update()
    {
        // Aiming halves both the tilt scale and the clamp, from 40 to 20 and from 0.03 to 0.015.
        if (playerControl.isAiming)
        {
            rotAmount = 20;
            maxAmount = 0.015f;

        }
        else
        {
            rotAmount = 40;
            maxAmount = 0.03f;
        }

        if (!Duck.paused)
        {

            if (playerInput.activeInputSource == ControllerType.Mouse)
            {
                movementX = player.GetAxis("AimHorizontalMouse");
                movementY = player.GetAxis("AimVerticalMouse");

            }
            else
            {
                movementX = player.GetAxis("AimHorizontalJoy");
                movementY = player.GetAxis("AimVerticalJoy");
            }



            // finalPos is built from the unclamped axes, so the clamp below affects only rotation.
            // For example, axis 5 gives an offset of 5 * 0.0002 = 0.001.
            Vector3 finalPos = new Vector3(movementX * amount, movementY * amount, 0);
            movementX = Mathf.Clamp(movementX, -maxAmount, maxAmount);
            movementY = Mathf.Clamp(movementY, -maxAmount, maxAmount);





            if (posSway)
            {
                // Each frame this closes about Speed * deltaTime of the remaining gap, for example
                // 6 / 60 = 10% at 60 fps.
                transform.localPosition = Vector3.Lerp(transform.localPosition, finalPos + initialPos, Time.deltaTime * Speed);
            }




            // With the axes clamped to ±0.03, the tilt stays within ±1.2 degrees (0.03 * 40), or
            // ±0.3 degrees while aiming. The target is absolute, so with no input the rotation
            // eases back to identity.
            Quaternion rotation = Quaternion.Euler(-movementY * rotAmount, movementX * rotAmount, 0);
            if (rotSway)
            {
                transform.localRotation = Quaternion.Slerp(transform.localRotation, rotation, Speed * Time.deltaTime);
            }
        }
    }

}
