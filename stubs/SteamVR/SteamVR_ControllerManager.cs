// Stand-in for SteamVR (SteamVR_ControllerManager): gives the left and right objects the devices held in those hands.
using UnityEngine;
using Valve.VR;

/// <summary>
/// Points every SteamVR_TrackedObject under the left and right objects at the connected device that
/// has that hand's role, or at EIndex.None, and does so again on enable, on device connection and
/// on role change.
/// </summary>
public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left;
    public GameObject right;

    private SteamVR_Events.Action deviceConnectedAction;
    private SteamVR_Events.Action roleChangedAction;

    private void Awake()
    {
        deviceConnectedAction = SteamVR_Events.DeviceConnectedAction(OnDeviceConnected);
        roleChangedAction = SteamVR_Events.SystemAction(EVREventType.VREvent_TrackedDeviceRoleChanged, OnRoleChanged);
    }

    private void OnEnable()
    {
        deviceConnectedAction.enabled = true;
        roleChangedAction.enabled = true;
        Refresh();
    }

    private void OnDisable()
    {
        deviceConnectedAction.enabled = false;
        roleChangedAction.enabled = false;
    }

    private void OnDeviceConnected(int index, bool connected)
    {
        Refresh();
    }

    private void OnRoleChanged(VREvent_t vrEvent)
    {
        Refresh();
    }

    // Each hand object (and the tracked objects below it) gets the connected device with that
    // hand's role, or no device.
    public void Refresh()
    {
        Assign(left, FindDevice(ETrackedControllerRole.LeftHand));
        Assign(right, FindDevice(ETrackedControllerRole.RightHand));
    }

    private static int FindDevice(ETrackedControllerRole role)
    {
        for (int i = 0; i < OpenVR.k_unMaxTrackedDeviceCount; i++)
        {
            SteamVR_Controller.Device device = SteamVR_Controller.Input(i);
            if (device.connected && device.role == role)
            {
                return i;
            }
        }
        return SteamVR_TrackedObject.EIndex.None;
    }

    private static void Assign(GameObject target, int deviceIndex)
    {
        if (target == null)
        {
            return;
        }
        foreach (SteamVR_TrackedObject trackedObject in target.GetComponentsInChildren<SteamVR_TrackedObject>(true))
        {
            trackedObject.SetDeviceIndex(deviceIndex);
        }
    }
}
