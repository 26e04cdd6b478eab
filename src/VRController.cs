using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assigns SteamVR device indices to the left and right hands by where the controllers sit around
/// the headset. The indices are static, and -1 means no device is assigned.
/// </summary>
public class VRController : MonoBehaviour
{
    public static VRController vrc;
    public static int leftIndex = -1;
    public static int rightIndex = -1;
    public bool RTriggerDown = false;
    public GameObject cube;

    private List<int> unassigned = new List<int>();

    /// <summary>
    /// Escape only logs which hands are missing.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            vrc.reconnectControllers();
        }
    }

    /// <summary>
    /// Sends devices that are already connected through the handler before listening, so
    /// controllers present at startup are counted too.
    /// </summary>
    public void OnEnable()
    {
        vrc = this;
        for (int i = 0; i < SteamVR.connected.Length; i++)
        {
            if (SteamVR.connected[i])
            {
                OnDeviceConnected(i, true);
            }
        }
        SteamVR_Events.DeviceConnected.Listen(OnDeviceConnected);
    }

    public void OnDisable()
    {
        SteamVR_Events.DeviceConnected.Remove(OnDeviceConnected);
    }

    /// <summary>
    /// Runs for both connect and disconnect. Clearing any hand that uses this index means a
    /// controller that reconnects gets assigned again.
    /// </summary>
    private void OnDeviceConnected(int deviceIndex, bool isConnecting)
    {
        // If this device was assigned to a hand, clear leftIndex or rightIndex.
        if (deviceIndex == leftIndex)
        {
            leftIndex = -1;
        }
        if (deviceIndex == rightIndex)
        {
            rightIndex = -1;
        }

        // If a controller was removed from the unassigned list, stop trying to assign controllers.
        if (unassigned.Remove(deviceIndex))
        {
            if (unassigned.Count == 0)
            {
                // FindControllers is the only coroutine started here, so this just ends the
                // search.
                StopAllCoroutines();
            }
        }

        if (isController(deviceIndex))
        {
            if (isConnecting)
            {
                Debug.Log(string.Format("Controller {0} connected.", deviceIndex));
                // Add the new controller to the unassigned list and if it is the first one, then start trying to work out which is which.
                unassigned.Add(deviceIndex);
                // A search starts only when the list goes from empty to one entry, so only one
                // runs at a time.
                if (unassigned.Count == 1)
                {
                    StartCoroutine(FindControllers());
                }
            }
            else
            {
                Debug.Log(string.Format("Controller {0} disconnected.", deviceIndex));
                // If the disconnected device was one of the tracked controllers, then clear the index.
                if (deviceIndex == leftIndex)
                {
                    leftIndex = -1;
                }
                else if (deviceIndex == rightIndex)
                {
                    rightIndex = -1;
                }
            }
        }
    }

    private static bool isController(int deviceIndex)
    {
        return SteamVR.instance.hmd.GetTrackedDeviceClass((uint)deviceIndex) == Valve.VR.ETrackedDeviceClass.Controller;
    }

    /// <summary>
    /// Polls once per frame until both hands are assigned, or a lone controller is given to the
    /// right hand.
    /// </summary>
    private IEnumerator FindControllers()
    {
        while (true)
        {
            // If there's only one unassigned controller and no hand has been assigned yet then
            // we can just assign it to the right hand.
            if (leftIndex == -1 && rightIndex == -1 && unassigned.Count == 1)
            {
                int deviceIndex = unassigned[0];
                SteamVR_Controller.Device device = SteamVR_Controller.Input(deviceIndex);

                if (device.hasTracking)
                {
                    rightIndex = deviceIndex;
                    unassigned.Remove(deviceIndex);
                    break;
                }
            }
            else
            {
                // Device index 0 is the headset.
                SteamVR_Controller.Device hmd = SteamVR_Controller.Input(0);

                if (hmd.hasTracking)
                {
                    // Track the left-most and right-most controller devices, relative to the hmd.
                    int deviceLeft = -1;
                    int deviceRight = -1;
                    // The extreme starting values let the first tracked device set both the
                    // leftmost and the rightmost.
                    float angleLeft = float.MaxValue;
                    float angleRight = float.MinValue;

                    // Get the hmd transform for calculating position relative to the hmd. If you want to determine left amd right controllers
                    // based on a different vector, then this calcuation should be adjusted accordingly.
                    SteamVR_Utils.RigidTransform hmdSpace = hmd.transform.GetInverse();

                    if (leftIndex != -1)
                    {
                        SteamVR_Controller.Device leftDevice = SteamVR_Controller.Input(leftIndex);

                        if (leftDevice.hasTracking)
                        {
                            float angle = CalcAngle(hmdSpace * leftDevice.transform.pos);
                            if (angle < angleLeft)
                            {
                                angleLeft = angle;
                                deviceLeft = leftIndex;
                            }
                            if (angle > angleRight)
                            {
                                angleRight = angle;
                                deviceRight = leftIndex;
                            }
                        }
                    }

                    if (rightIndex != -1)
                    {
                        SteamVR_Controller.Device rightDevice = SteamVR_Controller.Input(rightIndex);

                        if (rightDevice.hasTracking)
                        {
                            float angle = CalcAngle(hmdSpace * rightDevice.transform.pos);
                            if (angle < angleLeft)
                            {
                                angleLeft = angle;
                                deviceLeft = rightIndex;
                            }
                            if (angle > angleRight)
                            {
                                angleRight = angle;
                                deviceRight = rightIndex;
                            }
                        }
                    }

                    foreach(int index in unassigned)
                    {
                        SteamVR_Controller.Device device = SteamVR_Controller.Input(index);

                        if (device.hasTracking)
                        {
                            float angle = CalcAngle(hmdSpace * device.transform.pos);
                            if (angle < angleLeft)
                            {
                                angleLeft = angle;
                                deviceLeft = index;
                            }
                            if (angle > angleRight)
                            {
                                angleRight = angle;
                                deviceRight = index;
                            }
                        }
                    }

                    // The lowest CalcAngle value is the rightmost device, so deviceLeft goes to
                    // rightIndex and deviceRight goes to leftIndex.
                    if (deviceLeft != deviceRight)
                    {
                        rightIndex = deviceLeft;
                        unassigned.Remove(rightIndex);
                        leftIndex = deviceRight;
                        unassigned.Remove(leftIndex);
                        break;
                    }
                    else if (deviceLeft != -1 && deviceLeft != leftIndex && deviceLeft != rightIndex)
                    {
                        if (rightIndex != -1)
                        {
                            unassigned.Add(rightIndex);
                        }
                        rightIndex = deviceLeft;
                        unassigned.Remove(rightIndex);
                    }
                }
            }

            yield return null;
        }
    }

    public void reconnectControllers() {
        if (rightIndex == -1) {
            Debug.Log("Fail: No right hand device");
        }
        if (leftIndex == -1) {
            Debug.Log("Fail: No left hand device");
        }
    }

    /// <summary>
    /// Returns a value that rises from -1 behind-right, through 0 at right, 1 ahead and 2 at left,
    /// to 3 behind-left. The jump is placed behind the player.
    /// </summary>
    private static float CalcAngle(Vector3 pos)
    {
        Vector3 proj = new Vector3(pos.x, 0, pos.z).normalized;
        float dot = Vector3.Dot(proj, Vector3.forward); // [-1,1], 1 when proj points straight forward.
        Vector3 cross = Vector3.Cross(proj, Vector3.forward); // y > 0 when to left, y < 0 when to right

        // Perform some shifting because the angle goes all the way around when it gets behind.
        return (cross.y > 0) ? 2f - dot : dot;
    }
}
