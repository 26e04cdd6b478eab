// Stand-in for SteamVR (SteamVR_Controller): tracked devices whose class, pose, buttons and axes the host sets.
using UnityEngine;
using Valve.VR;

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong ApplicationMenu = 1ul << (int)EVRButtonId.k_EButton_ApplicationMenu;
        public const ulong Touchpad = 1ul << (int)EVRButtonId.k_EButton_SteamVR_Touchpad;
        public const ulong Trigger = 1ul << (int)EVRButtonId.k_EButton_SteamVR_Trigger;
        public const ulong Grip = 1ul << (int)EVRButtonId.k_EButton_Grip;
    }

    // How far the trigger axis must travel before the hair trigger counts as pressed.
    private const float hairTriggerLimit = 0.1f;

    public class Device
    {
        internal ETrackedDeviceClass deviceClass = ETrackedDeviceClass.Invalid;
        internal ETrackedControllerRole role = ETrackedControllerRole.Invalid;
        internal bool poseValid;

        private Vector3 position = Vector3.zero;
        private Quaternion rotation = Quaternion.identity;
        private Vector3 _velocity = Vector3.zero;
        private Vector3 _angularVelocity = Vector3.zero;

        private ulong pressed;
        private ulong touched;
        private readonly int[] pressChangeFrame = new int[64];
        private readonly Vector2[] axes = new Vector2[5];
        private bool hairTrigger;
        private int hairTriggerChangeFrame = -1;
        private readonly int index;

        internal Device(int i)
        {
            index = i;
            for (int bit = 0; bit < pressChangeFrame.Length; bit++)
            {
                pressChangeFrame[bit] = -1;
            }
        }

        public bool connected
        {
            get { return SteamVR.connected[index]; }
        }

        public bool hasTracking
        {
            get { return connected && poseValid; }
        }

        // Pose in tracking space (the space of the tracked object's origin or parent).
        public SteamVR_Utils.RigidTransform transform
        {
            get { return new SteamVR_Utils.RigidTransform(position, rotation); }
        }

        public Vector3 velocity
        {
            get { return _velocity; }
        }

        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
        }

        // Haptic pulses are recorded so a test can see them.
        public ushort lastHapticDuration { get; private set; }
        public int hapticPulseCount { get; private set; }

        public bool GetPress(ulong buttonMask)
        {
            return (pressed & buttonMask) != 0;
        }

        public bool GetPressDown(ulong buttonMask)
        {
            return AnyEdge(buttonMask, pressed, pressChangeFrame, true);
        }

        public bool GetPressUp(ulong buttonMask)
        {
            return AnyEdge(buttonMask, pressed, pressChangeFrame, false);
        }

        public bool GetPress(EVRButtonId buttonId)
        {
            return GetPress(Mask(buttonId));
        }

        public bool GetPressDown(EVRButtonId buttonId)
        {
            return GetPressDown(Mask(buttonId));
        }

        public bool GetPressUp(EVRButtonId buttonId)
        {
            return GetPressUp(Mask(buttonId));
        }

        public bool GetTouch(ulong buttonMask)
        {
            return (touched & buttonMask) != 0;
        }

        public Vector2 GetAxis(EVRButtonId buttonId)
        {
            int axis = (int)buttonId - (int)EVRButtonId.k_EButton_Axis0;
            if (axis < 0 || axis >= axes.Length)
            {
                return Vector2.zero;
            }
            return axes[axis];
        }

        public bool GetHairTriggerDown()
        {
            return hairTrigger && Time.frameCount == hairTriggerChangeFrame;
        }

        public bool GetHairTriggerUp()
        {
            return !hairTrigger && Time.frameCount == hairTriggerChangeFrame;
        }

        public void TriggerHapticPulse(ushort durationMicroSec, EVRButtonId buttonId)
        {
            lastHapticDuration = durationMicroSec;
            hapticPulseCount++;
        }

        internal void SetPose(Vector3 pos, Quaternion rot, Vector3 vel, Vector3 angVel)
        {
            position = pos;
            rotation = rot;
            _velocity = vel;
            _angularVelocity = angVel;
            poseValid = true;
        }

        internal void SetPress(EVRButtonId buttonId, bool state)
        {
            ulong mask = Mask(buttonId);
            if (GetPress(mask) != state)
            {
                pressed = state ? (pressed | mask) : (pressed & ~mask);
                pressChangeFrame[(int)buttonId] = Time.frameCount + 1;
                UpdateHairTrigger();
            }
        }

        internal void SetTouch(EVRButtonId buttonId, bool state)
        {
            ulong mask = Mask(buttonId);
            touched = state ? (touched | mask) : (touched & ~mask);
        }

        internal void SetAxis(EVRButtonId buttonId, Vector2 value)
        {
            int axis = (int)buttonId - (int)EVRButtonId.k_EButton_Axis0;
            axes[axis] = value;
            UpdateHairTrigger();
        }

        // The hair trigger is down while the trigger is pressed or has moved past a small limit.
        private void UpdateHairTrigger()
        {
            bool state = GetPress(EVRButtonId.k_EButton_SteamVR_Trigger) || GetAxis(EVRButtonId.k_EButton_SteamVR_Trigger).x > hairTriggerLimit;
            if (state != hairTrigger)
            {
                hairTrigger = state;
                hairTriggerChangeFrame = Time.frameCount + 1;
            }
        }

        private static ulong Mask(EVRButtonId buttonId)
        {
            return 1ul << (int)buttonId;
        }

        // True when one of the masked buttons changed to the wanted state in this frame.
        private static bool AnyEdge(ulong buttonMask, ulong state, int[] changeFrame, bool down)
        {
            for (int bit = 0; bit < 64; bit++)
            {
                ulong mask = 1ul << bit;
                if ((buttonMask & mask) != 0 && ((state & mask) != 0) == down && changeFrame[bit] == Time.frameCount)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private static Device[] devices;

    static SteamVR_Controller()
    {
        EngineHost.ResetHooks += Reset;
    }

    // Null when the index is not a device slot (for example -1, "no device").
    public static Device Input(int deviceIndex)
    {
        if (deviceIndex < 0 || deviceIndex >= OpenVR.k_unMaxTrackedDeviceCount)
        {
            return null;
        }
        if (devices == null)
        {
            devices = new Device[OpenVR.k_unMaxTrackedDeviceCount];
        }
        if (devices[deviceIndex] == null)
        {
            devices[deviceIndex] = new Device(deviceIndex);
        }
        return devices[deviceIndex];
    }

    // Host: gives slot `deviceIndex` a device class and connects or disconnects it. A change of
    // connection is announced at once through SteamVR_Events.DeviceConnected.
    public static void SetDevice(int deviceIndex, ETrackedDeviceClass deviceClass, bool connected)
    {
        Device device = Input(deviceIndex);
        device.deviceClass = deviceClass;
        if (SteamVR.connected[deviceIndex] != connected)
        {
            SteamVR.connected[deviceIndex] = connected;
            if (!connected)
            {
                device.poseValid = false;
            }
            SteamVR_Events.DeviceConnected.Send(deviceIndex, connected);
        }
    }

    // Host: says which hand holds the device; announced as VREvent_TrackedDeviceRoleChanged.
    public static void SetRole(int deviceIndex, ETrackedControllerRole role)
    {
        Input(deviceIndex).role = role;
        VREvent_t vrEvent = new VREvent_t();
        vrEvent.eventType = (uint)EVREventType.VREvent_TrackedDeviceRoleChanged;
        vrEvent.trackedDeviceIndex = (uint)deviceIndex;
        SteamVR_Events.SendSystem(EVREventType.VREvent_TrackedDeviceRoleChanged, vrEvent);
    }

    // Host: the tracked pose (tracking space) and its velocities; the device has tracking from now on.
    public static void SetPose(int deviceIndex, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity)
    {
        Input(deviceIndex).SetPose(position, rotation, velocity, angularVelocity);
    }

    // Host: presses or releases a button; GetPressDown/Up see it in the next frame.
    public static void SetPress(int deviceIndex, EVRButtonId buttonId, bool pressed)
    {
        Input(deviceIndex).SetPress(buttonId, pressed);
    }

    // Host: touches or leaves a button.
    public static void SetTouch(int deviceIndex, EVRButtonId buttonId, bool touched)
    {
        Input(deviceIndex).SetTouch(buttonId, touched);
    }

    // Host: sets an axis (k_EButton_Axis0 touchpad, k_EButton_Axis1 trigger in x).
    public static void SetAxis(int deviceIndex, EVRButtonId axisId, Vector2 value)
    {
        Input(deviceIndex).SetAxis(axisId, value);
    }

    // Forgets every device when the host resets the world.
    private static void Reset()
    {
        devices = null;
        for (int i = 0; i < SteamVR.connected.Length; i++)
        {
            SteamVR.connected[i] = false;
        }
    }
}
