/*
 * Drives a VR hand that finds, grabs and throws BaseGrabbable objects. Each physics step,
 * FixedUpdate records the hand position in a four-slot ring buffer and takes the nearest candidate
 * from the HandCursor. It also turns trigger or grip press and release edges into OnTriggerPressed
 * and OnTriggerDepressed. When isReadyToCapCast is set, Update picks candidates by a capsule cast
 * between two cap transforms. Every write to gripState passes through UpdateGripState, which shows
 * or hides the HandRig and starts animator tweens; a release throws with a velocity averaged from
 * the ring buffer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;

public class HandGrabber : BaseGrabber
{
    #region COROUTINES

    /// <summary>
    /// Handles kept so that a new tween or collider delay can stop the one still running; at most
    /// one of each runs at a time.
    /// </summary>
    private Coroutine handTweenCoroutine;
    private Coroutine handColliderCoroutine;

    #endregion

    #region ENUMS

    /// <summary>
    /// ENABLE is never stored, because UpdateGripState turns it into RESTED. It is the only other
    /// state accepted while DISABLE is current.
    /// </summary>
    public enum GripState
    {
        DISABLE = 0,
        ENABLE,
        HIDDEN,
        RESTED,
        OPENED,
        CLOSED,
    }

    private enum ButtonState
    {
        PRESSED = 0,
        DEPRESSED,
    }

    #endregion

    #region COMPONENTS

    [HideInInspector]
    public SteamVR_TrackedObject svrTrackedObject;

    [HideInInspector]
    public bool isPerifMode;

    public HandCursor cursor;
    public HandRig handRig;
    public Camera camera;
    public Animator handAnimator;
    public Collider handCollider;
    public GameObject handColliderDebug;
    public HandFollowManager hfm;
    public BaseGrabber currGrabbable;
    public Text text;
    public string idText;

    [HideInInspector]
    public bool isEnabledManager;

    #endregion

    #region VARIABLES: EXTERNAL

    [Header("Hand Grabber Options")]
    public float maxGripDistance = .25f;
    public float handGripAnimSpeed = 5f;
    public float handPosAnimSpeed = 3f;

    /// <summary>
    /// Last seen press state, so OnTriggerPressed and OnTriggerDepressed fire once per edge rather
    /// than on every physics step.
    /// </summary>
    private ButtonState triggerButtonState = ButtonState.DEPRESSED;
    private ButtonState gripButtonState = ButtonState.DEPRESSED;
    /// <summary>
    /// Backing field for gripState; assigning it directly skips the checks and side effects in
    /// UpdateGripState.
    /// </summary>
    public GripState _gripState = GripState.RESTED;

    #endregion

    #region VARIABLES: INTERNAL

    /// <summary>
    /// Ring buffer of the last four hand positions. positionHistoryLastIndex is the next slot to
    /// write, which is also the oldest sample.
    /// </summary>
    private Vector3[] positionHistory = new Vector3[4];
    private int positionHistoryLastIndex = 0;
    public BaseGrabbable grabbable;
    public BaseGrabbable closestGrabbable;
    public BaseGrabbable lastGrabbable;
    private List<BaseGrabbable> grabbables = new List<BaseGrabbable>();
    private List<float> grabFloats = new List<float>();
    private float lastDistance;
    private float distance;
    private BaseGrabbable tempGrabbable;

    [SerializeField]
    private GameObject parentObj;

    [SerializeField]
    private Transform startCap;

    [SerializeField]
    private Transform endCap;

    [SerializeField]
    private bool isReadyToCapCast = false;

    [SerializeField]
    private float maxCapCastDist = 10f;

    /// <summary>
    /// Results of the last capsule cast, rebuilt each Update while isReadyToCapCast is set.
    /// </summary>
    private RaycastHit[] hits;

    [SerializeField]
    private bool hitInteractable = false;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Setting runs UpdateGripState, so the stored state can differ from the one assigned (ENABLE
    /// becomes RESTED), or the assignment can be refused (anything but ENABLE while DISABLE is
    /// current).
    /// </summary>
    public GripState gripState {
        get {
            return _gripState;
        }
        set {
            _gripState = UpdateGripState(value);
        }
    }

    #endregion

    #region AWAKE/START

    protected override void Awake()
    {
        base.Awake();
        svrTrackedObject = GetComponentInParent<SteamVR_TrackedObject>();
    }

    private void Start()
    {
        // Disables the collider at once, then schedules it back on after the two-second delay. The
        // disable must come first, because the enable request returns early when the collider is
        // already on.
        HandColliderDisable();
        HandColliderEnable(true);
        if (text != null)
            text.enabled = false;
    }

    #endregion

    #region UTILITY FUNCTIONS

    /// <summary>
    /// Throw velocity. The loop sums the three steps between consecutive samples from oldest to
    /// newest, which equals newest minus oldest; the mean step is scaled by 75 and capped at
    /// magnitude 10. For example, a hand moving 0.02 per step gives a sum of 0.06, a mean of 0.02
    /// and a velocity of 1.5.
    /// </summary>
    private Vector3 GetAverageVelocity()
    {
        Vector3 average = Vector3.zero;
        for (int i = 0; i < positionHistory.Length - 1; i++) {
            Vector3 current = positionHistory[(i + positionHistoryLastIndex) % positionHistory.Length];
            Vector3 next = positionHistory[(i + positionHistoryLastIndex + 1) % positionHistory.Length];
            average += next - current;
        }

        Vector3 velocity = average / (float)(positionHistory.Length - 1) * 75f;
        velocity = Vector3.ClampMagnitude(velocity, 10f);
        return velocity;
    }

    private void Update()
    {
        // The capsule spans startCap to endCap with radius 0.05. It is swept along that same
        // direction up to maxCapCastDist and hits only colliders on the HandInteractable layer.
        if (isReadyToCapCast) {
            // Both distances start at Infinity each frame, so the first recorded hit beats the
            // previous frame's pick.
            distance = Mathf.Infinity;
            lastDistance = Mathf.Infinity;

            Vector3 p1 = startCap.position;
            Vector3 p2 = endCap.position;
            Vector3 dir = endCap.position - startCap.position;

            Debug.DrawLine(startCap.position, endCap.position, Color.green);

            hits = Physics.CapsuleCastAll(p1, p2, 0.05f, dir, maxCapCastDist, LayerMask.GetMask("HandInteractable"));
            // With no hits the candidate is cleared. With hits, the previous frame's
            // closestGrabbable stays until a hit replaces it.
            if (hits.Length == 0) {
                hitInteractable = false;
                closestGrabbable = null;
            } else {
                hitInteractable = true;
            }

            for (var i = 0; i < hits.Length; i++) {
                RaycastHit hit = hits[i];
                // The three tags are handled alike. Any other tag leaves tempGrabbable and
                // distance as the previous hit left them.
                switch (hits[i].collider.tag) {
                    case "cartridge": {
                            BaseGrabbable bg = hits[i].collider.gameObject.GetComponent<BaseGrabbable>();
                            if (bg) {
                                // Objects in state DISABLE are not taken as candidates, but their hit
                                // distance is still recorded.
                                if (bg.state != BaseGrabbable.states.DISABLE) {
                                    tempGrabbable = bg;
                                }
                                distance = Vector3.Distance(startCap.position, hit.point);
                            }
                            break;
                        }
                    case "interactable": {
                            BaseGrabbable bg = hits[i].collider.gameObject.GetComponent<BaseGrabbable>();
                            if (bg) {
                                if (bg.state != BaseGrabbable.states.DISABLE) {
                                    tempGrabbable = bg;
                                }
                                distance = Vector3.Distance(startCap.position, hit.point);
                            }
                            break;
                        }
                    case "VHSTape": {
                            BaseGrabbable bg = hits[i].collider.gameObject.GetComponent<BaseGrabbable>();
                            if (bg) {
                                if (bg.state != BaseGrabbable.states.DISABLE) {
                                    tempGrabbable = bg;
                                }
                                distance = Vector3.Distance(startCap.position, hit.point);
                            }
                            break;
                        }
                    default: {
                            break;
                        }
                }

                // Keeps the nearest hit: closestGrabbable takes tempGrabbable whenever the
                // recorded distance is below lastDistance. Example: hits at 0.4 then 0.3 pick the
                // first and then replace it with the second, while a later hit at 0.5 is ignored.
                // tempGrabbable is cleared only on the else path.
                if (closestGrabbable == null && tempGrabbable != null) {
                    closestGrabbable = tempGrabbable;
                    lastDistance = distance;
                }
                else {
                    // Closest one is found here!!
                    if (distance < lastDistance) {
                        closestGrabbable = tempGrabbable;
                        lastDistance = distance;

                        if (closestGrabbable != null)
                            Debug.DrawLine(startCap.position, tempGrabbable.transform.position, Color.blue);
                    }
                    tempGrabbable = null;
                }
            }
        }

    }

    private void FixedUpdate()
    {
        // A hand on a tracked controller: its positions give the throw velocity, its cursor picks
        // the nearest grabbable, and the trigger or grip grabs it and lets it go.
        if (svrTrackedObject != null) {
            // Writes into the oldest slot and advances, so after each step the index again points
            // at the oldest sample, where GetAverageVelocity starts.
            positionHistory[positionHistoryLastIndex] = transform.position;
            positionHistoryLastIndex = (positionHistoryLastIndex + 1) % positionHistory.Length;
            if (cursor != null) {
                // With a cursor present, its pick overwrites whatever the capsule cast in Update
                // chose.
                closestGrabbable = cursor.GetClosestGrabbable();
            }
            SteamVR_Controller.Device device = SteamVR_Controller.Input(svrTrackedObject.index);
            // Trigger and grip share one mask, so either button counts as a press; a missing
            // device reads as released.
            bool pressed = device != null && device.GetPress(SteamVR_Controller.ButtonMask.Trigger | SteamVR_Controller.ButtonMask.Grip);
            if (pressed && triggerButtonState == ButtonState.DEPRESSED) {
                triggerButtonState = ButtonState.PRESSED;
                OnTriggerPressed();
            }
            else if (!pressed && triggerButtonState == ButtonState.PRESSED) {
                triggerButtonState = ButtonState.DEPRESSED;
                // Going through ENABLE stores RESTED. Coming from HIDDEN, this also shows the hand
                // rig again before the drop.
                gripState = GripState.ENABLE;
                OnTriggerDepressed();
            }
        }


        // While the hand is idle, a candidate in reach opens it; otherwise the hand rests and the
        // last candidate's state is reset. CLOSED, HIDDEN and DISABLE are left alone here.
        if (gripState == GripState.OPENED || gripState == GripState.RESTED) {
            if (closestGrabbable != null) {
                gripState = GripState.OPENED;
                lastGrabbable = closestGrabbable;
            }
            else {
                gripState = GripState.RESTED;

                if (lastGrabbable != null) {
                    // When nothing is in reach, the last target is set back to NONE (unfocused);
                    // the scans still take it when it comes in reach again.
                    lastGrabbable.state = BaseGrabbable.states.NONE;
                }
            }
        }

        // While HIDDEN, this step leaves grabbable unchanged, so it stays the object that
        // OnTriggerPressed chose.
        if (gripState != GripState.HIDDEN) {
            grabbable = closestGrabbable;
            Focus(grabbable);
        }
    }

    /// <summary>
    /// Drops the held object and takes it again through OverrideGrab; the reference is kept in a
    /// local across the Drop call. With autoOrient set, the object's rotation and the hand's local
    /// position are reset to the grab pose before the regrab.
    /// </summary>
    public void ReGrabCurrent()
    {

        if (grabbable != null) {
            print("regrab");
            BaseGrabbable t = grabbable;
            Drop();
            targetGrabbable = t;
            if (targetGrabbable.autoOrient) {
                targetGrabbable.transform.rotation = GetGrabbedRotation();
                this.transform.localPosition = GetGrabbedPosition();
            }
            OverrideGrab(t);
        }
    }

    public void OnTriggerPressed()
    {

        // if our controller is already doing something
        if (isGrabbing) { return; }

        // if there's no grabbable, choose the closest
        if (grabbable == null)
        {
            grabbable = closestGrabbable;
            if (grabbable == null) { return; }
        }
        // A locked grabbable that already has a grabber cannot be taken by a second hand.
        if (grabbable != null && grabbable.grabLock && grabbable.grabbers.Count > 0)
        {
            return;
        }

        if (grabbable != null && grabbable.isIgnoreGrab) { return; }

        if (grabbable != null)
        {
            // Passing through CLOSED starts the fist tweens (grip -1, arm 0.5) before HIDDEN hides
            // the rig. The tweens keep running while the rig is hidden.
            gripState = GripState.CLOSED;
            gripState = GripState.HIDDEN;
            switch (grabbable.grabType) {
                case (BaseGrabbable.GrabTypes.MAGAZINE): {
                        // A magazine without a parentJoint is pulled by its secondaryBody instead,
                        // so grabbable and targetRigidbody are switched before Pull.
                        if (!grabbable.parentJoint) {
                            grabbable = grabbable.secondaryBody.gameObject.GetComponent<BaseGrabbable>();
                            targetRigidbody = grabbable.GetComponent<Rigidbody>();
                        }
                        break;
                    }
                case (BaseGrabbable.GrabTypes.PICTURE): {
                        // A picture is handed back to physics 0.15 seconds after the pull starts.
                        StartCoroutine(CoWaitAndPicture(grabbable));
                        break;
                    }
                case (BaseGrabbable.GrabTypes.PILLOW): {
                        break;
                    }
            }
            Pull(grabbable);
        }
        else {
            gripState = GripState.CLOSED;
        }

    }

    /// <summary>
    /// Makes the grabbable's body non-kinematic after a short wait; the grabbable must carry a
    /// Rigidbody.
    /// </summary>
    IEnumerator CoWaitAndPicture(BaseGrabbable grabbable)
    {
        yield return new WaitForSeconds(.15f);
        Rigidbody body = grabbable.GetComponent<Rigidbody>();
        body.isKinematic = false;
        yield break;

    }


    /// <summary>
    /// Throws only while grabbing, and an object marked isAlwaysGrabbed stays in the hand. The
    /// throw velocity comes from GetAverageVelocity.
    /// </summary>
    public void OnTriggerDepressed()
    {

        if (!isGrabbing)
        {
            return;
        }

        if (targetGrabbable != null && targetGrabbable.isAlwaysGrabbed) { return; }

        // drop currently grabbed object
        Drop(true, GetAverageVelocity());
    }

    public void Disable()
    {
        gripState = GripState.DISABLE;
    }

    /// <summary>
    /// ENABLE is set first because a hand in DISABLE refuses any other state. ENABLE stores RESTED,
    /// and OPENED then starts the open-hand tweens.
    /// </summary>
    public void Enable()
    {
        gripState = GripState.ENABLE;
        gripState = GripState.OPENED;
    }

    /// <summary>
    /// Leaves the rig as it is while the held object is IMMOBILE. Otherwise it hides the mesh and
    /// switches the collider and follow manager off at once.
    /// </summary>
    public void HandRigHide()
    {
        if (targetGrabbable && targetGrabbable.state == BaseGrabbable.states.IMMOBILE) {
            return;
        }
        if (handRig != null) {
            handRig.Hide();
        }

        HandColliderDisable();
    }

    /// <summary>
    /// Showing asks for the collider back, which only happens after the two-second delay.
    /// </summary>
    public void HandRigShow()
    {
        if (targetGrabbable && targetGrabbable.state == BaseGrabbable.states.IMMOBILE) {
            return;
        }
        if (handRig != null) {
            handRig.Show();
        }

        HandColliderEnable();
    }

    /// <summary>
    /// Any pending delayed change is cancelled first, so the latest request wins. Nothing is
    /// scheduled if the collider already has the requested state or the object is inactive, since
    /// Unity cannot start a coroutine on an inactive object.
    /// </summary>
    public void HandColliderEnable(bool isEnable = true)
    {
        if (handColliderCoroutine != null)
        {
            StopCoroutine(handColliderCoroutine);
        }

        if (handCollider == null) { return; }

        if (handCollider.enabled == isEnable) { return; }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        handColliderCoroutine = StartCoroutine(CoHandColliderEnable(isEnable));
    }

    public void HandColliderDisable()
    {
        if (handColliderCoroutine != null)
        {
            StopCoroutine(handColliderCoroutine);
        }

        if (hfm != null) {
            hfm.Disable();
        }

        if (handCollider != null) {
            handCollider.enabled = false;
        }
    }

    /// <summary>
    /// Waits two seconds, then turns the follow manager on and sets the collider. The follow
    /// manager is enabled even when isEnable is false.
    /// </summary>
    private IEnumerator CoHandColliderEnable(bool isEnable = true)
    {
        yield return new WaitForSeconds(2.0f);
        if (hfm != null) {
            hfm.Enable();
        }

        handCollider.enabled = isEnable;
    }

    /// <summary>
    /// Drops the held object and clears the cursor before the rig hides. The hand is then locked in
    /// DISABLE, which only an ENABLE request can leave.
    /// </summary>
    public void OnDisconnect()
    {
        Drop();
        cursor.Clear();
        HandRigHide();
        Disable();
    }

    public void OnConnect()
    {
        HandRigShow();
        Enable();
    }
    #endregion

    #region GRIP STATE FUNCTIONS

    /// <summary>
    /// Returns the state to store. The same state again has no effects, and from DISABLE only
    /// ENABLE passes. Leaving HIDDEN shows the rig; entering a state starts its grip and arm
    /// tweens: RESTED 0.1/0.25, CLOSED -1/0.5, OPENED 1/0.75. ENABLE returns RESTED without running
    /// the RESTED tweens.
    /// </summary>
    private GripState UpdateGripState(GripState newState)
    {
        GripState oldState = _gripState;
        if (oldState == newState)
        {
            return newState;
        }

        if (oldState == GripState.DISABLE && newState != GripState.ENABLE)
        {
            return oldState;
        }

        switch (oldState)
        {
            case GripState.HIDDEN:
            {
                HandRigShow();
                break;
            }
            case GripState.RESTED:
            {
                break;
            }
            case GripState.CLOSED:
            {
                break;
            }
            case GripState.OPENED:
            {
                break;
            }
            default:
            {
                break;
            }
        }

        switch (newState)
        {
            case GripState.DISABLE:
            {
                break;
            }
            case GripState.ENABLE:
            {
                return GripState.RESTED;
            }
            case GripState.HIDDEN:
            {
                HandRigHide();
                break;
            }
            case GripState.RESTED:
            {
                TweenHandGrip(0.1f);
                TweenHandPos(0.25f);
                break;
            }
            case GripState.CLOSED:
            {
                TweenHandGrip(-1f);
                TweenHandPos(0.5f);
                break;
            }
            case GripState.OPENED:
            {
                TweenHandGrip(1.0f);
                TweenHandPos(0.75f);
                break;
            }
            default:
            {
                break;
            }
        }
        return newState;
    }
    #endregion

    #region HAND FUNCTIONS

    public Animator armAnimator;
    private Coroutine armTweenCoroutine;
    public AnimationCurve handCurve;

    /// <summary>
    /// Restarts the arm tween, dropping any unfinished one so that two tweens never drive
    /// forwardBack at once.
    /// </summary>
    private void TweenHandPos(float targetPos)
    {
        if (armAnimator == null) { return; }

        if (armTweenCoroutine != null)
        {
            StopCoroutine(armTweenCoroutine);
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        armTweenCoroutine = StartCoroutine(CoTweenHandPos(targetPos));
    }

    private void TweenHandGrip(float targetGrip)
    {
        if (handAnimator == null) { return; }

        if (handTweenCoroutine != null)
        {
            StopCoroutine(handTweenCoroutine);
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        handTweenCoroutine = StartCoroutine(CoTweenHandGrip(targetGrip));
    }

    /// <summary>
    /// Eases forwardBack from its current value to targetPos through handCurve; the first change
    /// comes one frame after the start. With handPosAnimSpeed 3 the tween takes about a third of a
    /// second.
    /// </summary>
    private IEnumerator CoTweenHandPos(float targetPos)
    {
        float sourcePos = armAnimator.GetFloat("forwardBack");
        float percentage = 0.0f;
        float speed = handPosAnimSpeed;

        while (percentage <= 1f)
        {
            yield return null;
            percentage += Time.deltaTime * speed;

            armAnimator.SetFloat("forwardBack", Mathf.Lerp(sourcePos, targetPos, handCurve.Evaluate(percentage)));
        }
    }

    /// <summary>
    /// Linear tween for L_grab. Mathf.Lerp clamps its fraction, so the last step past 1 lands
    /// exactly on targetGrip. With handGripAnimSpeed 5 the tween takes about 0.2 seconds.
    /// </summary>
    private IEnumerator CoTweenHandGrip(float targetGrip)
    {
        float sourceGrip = handAnimator.GetFloat("L_grab");
        float percentage = 0.0f;
        float speed = handGripAnimSpeed;

        while (percentage <= 1f)
        {
            yield return null;
            percentage += Time.deltaTime * speed;

            handAnimator.SetFloat("L_grab", Mathf.Lerp(sourceGrip, targetGrip, percentage));
        }
    }

    #endregion
}
