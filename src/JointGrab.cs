/*
 * Holding this tracked controller's touchpad attaches the load shell's rigidbody to the joint on
 * each physics step, and releasing it clears the joint's connected body.
 */
using UnityEngine;

public class JointGrab : MonoBehaviour {

	// Use this for initialization
    public ConfigurableJoint joint;
    public SteamVR_TrackedObject trackedObj;
    public GameObject loadShell;
    public Rigidbody body;
	void Awake () {
        body = loadShell.GetComponent<Rigidbody>();
        trackedObj = GetComponent<SteamVR_TrackedObject>();
	}


    void FixedUpdate() {
        // A negative index is skipped before the controller is queried.
        if (trackedObj.index < 0)
            return;
        var device = SteamVR_Controller.Input((int)trackedObj.index);
        if (device.GetPress(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad)) {
            joint.connectedBody = body;
            // Nothing sets the body back to kinematic after release.
            body.isKinematic = false;
        }
        else {
            joint.connectedBody = null;
        }
        

    }
}
