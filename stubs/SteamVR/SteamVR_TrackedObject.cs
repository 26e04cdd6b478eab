// Stand-in for SteamVR (SteamVR_TrackedObject): keeps its transform at the pose of its tracked device.
using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    // The callers compare the index with ints and with EIndex.None, so the index is an int.
    public static class EIndex
    {
        public const int None = -1;
    }

    public int index = EIndex.None;

    // The tracking space; when unset, the parent is.
    public Transform origin;

    // True while the device is connected and tracked.
    public bool isValid { get; private set; }

    public void SetDeviceIndex(int index)
    {
        this.index = index;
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
