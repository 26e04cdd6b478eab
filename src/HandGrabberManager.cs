/*
 * Keeps the left and right HandGrabber in step with SteamVR controller connections. Input-focus,
 * device-connected and role-changed events all call Refresh, and so does Start once
 * DuckSeasonManager reports scene loading complete. Refresh restarts a pass delayed by 0.1
 * seconds, which recalculates handedness and connects or disconnects each hand whose device state
 * changed. The pass then starts the lightgun unequip, which after another 0.15 seconds drops held
 * objects and shows or hides each hand's rig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class HandGrabberManager : MonoBehaviour {

    private SteamVR_ControllerManager manager;

    public HandGrabber defaultHandGrabberRight;
    public HandGrabber defaultHandGrabberLeft;

    public HandGrabber[] handGrabbers;

    public LightgunGrabbable lightgunGrabbable;
    protected bool isLightgunEquiped = false;

    #region PROPERTIES

    /// <summary>
    /// isEnabledManager holds the connection state that UpdateConnection last applied to that hand.
    /// </summary>
    protected bool isRightEnabled {
        get {
            return handGrabberRight.isEnabledManager;
        }
    }

    /// <summary>
    /// Always returns the inspector default; assignments are ignored.
    /// </summary>
    public HandGrabber handGrabberRight {
        get {
            return defaultHandGrabberRight;
        }
        set {}
    }

    protected bool isLeftEnabled {
        get {
            return handGrabberLeft.isEnabledManager;
        }
    }

    public HandGrabber handGrabberLeft {
        get {
            return defaultHandGrabberLeft;
        }
        set {}
    }

    #endregion

    public bool hasStarted = false;

    #region AWAKE

    private void Awake()
    {
        manager = GetComponent<SteamVR_ControllerManager>();

        // The actions are created here so that OnEnable, which Unity calls after Awake, finds them
        // set.
        inputFocusAction = SteamVR_Events.InputFocusAction(OnInputFocus);
        deviceConnectedAction = SteamVR_Events.DeviceConnectedAction(OnDeviceConnected);
        trackedDeviceRoleChangedAction = SteamVR_Events.SystemAction(EVREventType.VREvent_TrackedDeviceRoleChanged, OnTrackedDeviceRoleChanged);

        inputFocusAction.enabled = true;
        deviceConnectedAction.enabled = true;
        trackedDeviceRoleChangedAction.enabled = true;
    }

    #endregion

    #region COROUTINES

    private Coroutine unequipLightgunCoroutine;
    private Coroutine equipPerifLightgunCoroutine;
    private Coroutine lateRefreshCoroutine;

    #endregion

    private IEnumerator Start()
    {
        while (!DuckSeasonManager.isSceneLoadingComplete) {
            yield return null;
        }
        Refresh();
    }

    private SteamVR_Events.Action inputFocusAction;
    private SteamVR_Events.Action deviceConnectedAction;
    private SteamVR_Events.Action trackedDeviceRoleChangedAction;

    private void OnInputFocus(bool hasFocus)
    {
        Refresh();
    }
    private void OnDeviceConnected(int index, bool connected)
    {
        Refresh();
    }
    private void OnTrackedDeviceRoleChanged(VREvent_t vrEvent)
    {
        Refresh();
    }

    private void OnEnable()
    {
        inputFocusAction.enabled = true;
        deviceConnectedAction.enabled = true;
        trackedDeviceRoleChangedAction.enabled = true;
    }
    private void OnDisable()
    {
        inputFocusAction.enabled = false;
        deviceConnectedAction.enabled = false;
        trackedDeviceRoleChangedAction.enabled = false;
    }

    /// <summary>
    /// An index of -1 drops from both hands; any other index drops only from the hand on that
    /// device. Each hand's rig is then shown if the hand is active and enabled, and hidden if not.
    /// </summary>
    private IEnumerator CoUnequipLightgun(int trackedDeviceIndex = -1)
    {
        yield return new WaitForSeconds(0.15f);

        if (handGrabberRight != null && (handGrabberRight.svrTrackedObject.index == trackedDeviceIndex || trackedDeviceIndex == -1)) {
            handGrabberRight.Drop();
        }
        if (handGrabberLeft != null && (handGrabberLeft.svrTrackedObject.index == trackedDeviceIndex || trackedDeviceIndex == -1)) {
            handGrabberLeft.Drop();
        }

        if (handGrabberRight != null)
        {
            if (handGrabberRight.isActiveAndEnabled)
            {
                handGrabberRight.HandRigShow();
            }
            else
            {
                handGrabberRight.HandRigHide();
            }
        }
        if (handGrabberLeft != null)
        {
            if (handGrabberLeft.isActiveAndEnabled)
            {
                handGrabberLeft.HandRigShow();
            }
            else
            {
                handGrabberLeft.HandRigHide();
            }
        }
    }

    public void UnequipPerifLightgun()
    {
        if (unequipLightgunCoroutine != null)
        {
            StopCoroutine(unequipLightgunCoroutine);
        }
        // Called with no index, so both hands drop.
        unequipLightgunCoroutine = StartCoroutine(CoUnequipLightgun());
    }

    /// <summary>
    /// Returns the first generic tracker's device index. It returns uint.MaxValue when there is no
    /// OpenVR system, lightgun peripheral mode is off, or no tracker is found; the one-slot buffer
    /// is pre-filled with MaxValue so that an empty result reads as none.
    /// </summary>
    public uint GetTrackingPuckIndex()
    {
        CVRSystem system = OpenVR.System;
        if (system != null && DuckSeasonManager.instance.isLightgunPerif)
        {
            uint[] trackedList = new uint[1] { uint.MaxValue };
            uint count = system.GetSortedTrackedDeviceIndicesOfClass(ETrackedDeviceClass.GenericTracker, trackedList, 0);
            uint trackingPuck = trackedList[0];
            if (trackingPuck != uint.MaxValue)
            {
                return trackingPuck;
            }
        }
        return uint.MaxValue;
    }

    private IEnumerator CoLateRefresh()
    {
        yield return new WaitForSeconds(0.1f);
        // Handedness is recalculated before the connection checks use the two hands.
        DuckSeasonManager.instance.CalculateHandedness();
        UpdateConnection(handGrabberRight);
        UpdateConnection(handGrabberLeft);
        UnequipPerifLightgun();
    }

    /// <summary>
    /// Tells a hand when the controller it sits on connects or goes away.
    /// </summary>
    private void UpdateConnection(HandGrabber hand)
    {
        // Acts only when the state differs from the last one applied, so repeated refreshes
        // neither reconnect nor drop a hand twice. A null device counts as disconnected.
        if (hand == null || hand.svrTrackedObject == null) {
            return;
        }
        SteamVR_Controller.Device device = SteamVR_Controller.Input(hand.svrTrackedObject.index);
        bool connected = device != null && device.connected;
        if (connected == hand.isEnabledManager) {
            return;
        }
        hand.isEnabledManager = connected;
        if (connected) {
            hand.OnConnect();
        }
        else {
            hand.OnDisconnect();
        }
    }

    /// <summary>
    /// Restarting the coroutine merges calls made within 0.1 seconds into one pass.
    /// </summary>
    public void Refresh()
    {
        if (lateRefreshCoroutine != null)
        {
            StopCoroutine(lateRefreshCoroutine);
        }
        lateRefreshCoroutine = StartCoroutine(CoLateRefresh());
    }

}
