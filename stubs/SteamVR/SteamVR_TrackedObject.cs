// Stand-in for SteamVR (SteamVR_TrackedObject): keeps its transform at the pose of its tracked device.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    // Device slot numbers; any slot casts in from its int.
    public enum EIndex
    {
        None = -1
    }

    public EIndex index = EIndex.None;

    // The tracking space; when unset, the parent is.
    public Transform origin;

    // True while the device is connected and tracked.
    public bool isValid { get; private set; }

    public void SetDeviceIndex(int index)
    {
        this.index = (EIndex)index;
    }

    private void Update()
    {
        SteamVR_Controller.Device device = SteamVR_Controller.Input((int)index);
        isValid = device != null && device.hasTracking;
        if (!isValid)
        {
            return;
        }

        SteamVR_Utils.RigidTransform pose = device.transform;
        if (origin != null)
        {
            transform.position = origin.TransformPoint(pose.pos);
            transform.rotation = origin.rotation * pose.rot;
        }
        else
        {
            transform.localPosition = pose.pos;
            transform.localRotation = pose.rot;
        }
    }
}
