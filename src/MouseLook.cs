/*
 * Turns the attached object from player 0's aim axes, choosing mouse or stick handling by
 * whichever controller was used last. Start locks and hides the cursor and fetches the player.
 * Each Update first picks the input source, then adds yaw to the transform's current local yaw,
 * while pitch builds up in a clamped field.
 */
using UnityEngine;
using Rewired;


[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;
    public float minimumX = -360F;
    public float maximumX = 360F;
    public float minimumY = -60F;
    public float maximumY = 60F;

    public ControllerType activeInputSource = ControllerType.Mouse;

    private Player player;
    /// <summary>
    /// Pitch is kept here instead of being read back, because localEulerAngles reports 0 to 360 and
    /// clamping that would break just below zero.
    /// </summary>
    private float rotationY = 0F;
    public Controller controller;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        player = ReInput.players.GetPlayer(0);
    }

    void Update()
    {



        if (player != null)
        {
            controller = player.controllers.GetLastActiveController();
            if (controller != null)
            {
                // Keyboard and custom input leave the previous mouse-or-stick choice in place.
                switch (controller.type)
                {
                    case ControllerType.Keyboard:
                        break;
                    case ControllerType.Joystick:
                        activeInputSource = ControllerType.Joystick;
                        break;
                    case ControllerType.Mouse:
                        activeInputSource = ControllerType.Mouse;
                        break;
                    case ControllerType.Custom:
                        break;
                }
            }
        }

        if (activeInputSource == ControllerType.Mouse)
        {
            // Mouse readings skip Time.deltaTime, so a reading of 0.5 at sensitivity 15 turns 7.5
            // degrees.
            float rotationX = transform.localEulerAngles.y + player.GetAxis("AimHorizontalMouse") * sensitivityX;
            rotationY += player.GetAxis("AimVerticalMouse") * sensitivityY;
            // With the default limits, a pitch of 58 plus 5 stops at 60.
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
            // Pitch is negated because a positive X rotation tilts downward in Unity, and roll is
            // held at zero.
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }

        if (activeInputSource == ControllerType.Joystick)
        {
            // Stick input is scaled ten times further: full deflection at sensitivity 15 adds 150
            // degrees of yaw per second.
            float rotationX = transform.localEulerAngles.y + player.GetAxis("AimHorizontalJoy") * sensitivityX * 10 * Time.deltaTime;
            rotationY += player.GetAxis("AimVerticalJoy") * sensitivityY * 10 * Time.deltaTime;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
    }
}
