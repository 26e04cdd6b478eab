/*
 * Makes the angular X springs of two configurable joints slack while the SteamVR controller's grip
 * is held and stiff otherwise, rewriting both joints on every physics step.
 */
using UnityEngine;


public class TightenSpring : MonoBehaviour
{
    SteamVR_TrackedObject trackedObj;
    SteamVR_Controller.Device device;

    public ConfigurableJoint mainJoint;
    public ConfigurableJoint secondaryJoint;

    SoftJointLimitSpring XSpringMain;
    SoftJointLimitSpring XSpringSecond;

    // Use this for initialization
    void Start ()
    {
        trackedObj = GetComponent<SteamVR_TrackedObject>();
        // The device handle is taken once, at Start, from the tracked object's index.
        device = SteamVR_Controller.Input((int)trackedObj.index);
    }
	
	void FixedUpdate ()
    {
        if (device.GetPress(Valve.VR.EVRButtonId.k_EButton_Grip))
        {
            // SoftJointLimitSpring is a struct, so its values are copied out, changed and written
            // back to the joints.
            XSpringMain = mainJoint.angularXLimitSpring;
            XSpringSecond = secondaryJoint.angularXLimitSpring;
            XSpringMain.spring = 0f;
            XSpringMain.damper = 0f;
            XSpringSecond.spring = 0f;
            XSpringSecond.damper = 0f;

            mainJoint.angularXLimitSpring = XSpringMain;
            secondaryJoint.angularXLimitSpring = XSpringSecond;
        }
        else
        {
            // The stored copies are reused here without rereading the joints; both of their
            // fields, spring and damper, are overwritten before they are assigned.
            XSpringMain.spring = 1000.0f;
            XSpringMain.damper = 10.0f;
            XSpringSecond.spring = 1000.0f;
            XSpringSecond.damper = 10.0f;
            mainJoint.angularXLimitSpring = XSpringMain;
            secondaryJoint.angularXLimitSpring = XSpringSecond;
        }
    }
}
