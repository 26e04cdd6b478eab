/*
 * Tracks when two SteamVR tracked objects, a forward and a rear controller, have both become
 * valid, and publishes that through the static controllersReady flag. Polling in Update only
 * starts once loadReady is set. That happens right away in Start for a showcase player, or one
 * second after InitializeInput. SwitchControllers swaps the two roles. In light-gun mode it swaps
 * only when the forward object is the first generic tracker; otherwise it always swaps and flips
 * rightHanded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;
using Rewired;

public class ControllerAssign : MonoBehaviour {
    public SteamVR_TrackedObject rearController;
    public SteamVR_TrackedObject forwardController;
    /// <summary>
    /// Static, so it is shared by every instance. Update sets it once both per-controller flags are
    /// true, and nothing here clears it.
    /// </summary>
    public static bool controllersReady = false;
    public bool fControllerReady = false;
    public bool rControllerReady = false;
    public bool loadReady = false;
    public UIHand leftUIHand;
    public UIHand rightUIHand;
    public bool rightHanded = true;
    public bool showCasePlayer = false;

    // Use this for initialization
    public void Start() {
        if (showCasePlayer) {
            loadReady = true;
            leftUIHand.enabled = true;
            rightUIHand.enabled = true;
        }
    }

    public void InitializeInput() {
        StartCoroutine(WaitForReady());
    }

    /// <summary>
    /// The one-second wait delays both the polling in Update and the enabling of the two UI hands.
    /// </summary>
    IEnumerator WaitForReady() {
        yield return new WaitForSeconds(1f);
        loadReady = true;
        leftUIHand.enabled = true;
        rightUIHand.enabled = true;
    }

    // Update is called once per frame
    void Update() {
        // The per-controller flags latch: once a controller has been valid, its flag stays true
        // even if it later reports invalid.
        if (loadReady == true) {
            if (forwardController.isValid) {
                fControllerReady = true;
            }
            if (rearController.isValid) {
                rControllerReady = true;
            }
            if (fControllerReady && rControllerReady) {
                controllersReady = true;
            }
        }
    }

    /// <summary>
    /// Asks OpenVR for generic tracker indices, sorted relative to device 0, into a one-slot
    /// buffer, so only the first tracker can come back. With no OpenVR system, or outside light-gun
    /// mode, the result is the invalid index.
    /// </summary>
    uint GetTrackingPuckIndex() {
        var system = OpenVR.System;
        if (system != null && DuckSeasonManager.instance.isLightgunPerif) {
            var index = new uint[1] { OpenVR.k_unTrackedDeviceIndexInvalid };
            var width = system.GetSortedTrackedDeviceIndicesOfClass(ETrackedDeviceClass.GenericTracker, index, 0);
            var returnedIndex = index[0];
            if (returnedIndex != OpenVR.k_unTrackedDeviceIndexInvalid) {
                return returnedIndex;
            }
        }
        return OpenVR.k_unTrackedDeviceIndexInvalid;
    }

    public void SwitchControllers() {
        if (DuckSeasonManager.instance.isLightgunPerif) {
            uint trackingPuckIndex = GetTrackingPuckIndex();

            // The swap puts the tracker into the rear role. If no tracker is found, or it is
            // already the rear object, the roles stay unchanged.
            if (trackingPuckIndex != OpenVR.k_unTrackedDeviceIndexInvalid && (uint)forwardController.index == trackingPuckIndex) {
                SteamVR_TrackedObject tempTrackObject = rearController;
                rearController = forwardController;
                forwardController = tempTrackObject;
            }
		
            // In light-gun mode, handedness comes from the manager instead of being toggled.
            rightHanded = DuckSeasonManager.instance.isRightHanded;
        }
        else {
            SteamVR_TrackedObject tempTrackObject = rearController;
            rearController = forwardController;
            forwardController = tempTrackObject;

            if (rightHanded == true) {
                rightHanded = false;
            }
            else {
                rightHanded = true;
            }
        }
    }
}
