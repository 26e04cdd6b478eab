/*
 * Base state machine for grabbable objects. Assigning the state property runs UpdateState, which
 * refuses changes while any grabber is registered and keeps IMMOBILE and DISABLE sticky. Otherwise
 * it calls the exit hook for the old state, then the entry hook for the new one. Subclasses
 * override the empty virtual On* hooks to react. Start caches child colliders and rigidbodies for
 * some grab types and records the secondary body's local pose for others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseGrabbable : MonoBehaviour
{
    public enum states
    {
        DISABLE,
        IMMOBILE,
        NONE,
        ENABLE,
        FOCUS,
        GRAB,
        PULL
    }

    public enum GrabTypes
    {
        NONE,
        ACTION,
        BAT,
        MARACA,
        SWORD,
        KNIFE,
        BASEBALL,
        CARTRIDGE,
        FLASHLIGHT,
        KIDWIZARD,
        LEVER,
        MAGLITE,
        NECRO,
        PHONE,
        PUMPKIN,
        REVOLVER,
        VHS,
        YAKBAK,
        EAT,
        DEMONCUP,
        DRINK,
        BLOW,
        CRANK,
        GLOBE,
        MAGAZINE,
        PICTURE,
        PILLOW,
        PIZZA
    }

    public bool isSilentGrab = false;
    public GrabTypes grabType;
    public GameObject grabbableParentObj;
    /// <summary>
    /// Tracks being in GRAB or PULL, so OnTrigger fires once on entering either and not on a move
    /// between them.
    /// </summary>
    private bool isTriggered = false;
    public bool isAlwaysGrabbed = false;
    [HideInInspector]
    public bool isIgnoreGrab = false;
    /// <summary>
    /// Backing field of state; writing it directly skips UpdateState and every hook.
    /// </summary>
    public states _state = states.NONE;

    [HideInInspector]
    public List<BaseGrabber> grabbers = new List<BaseGrabber>();

    [Header("Base Grabbable Options")]
    [Space(5)]
    public bool autoOrient = false;
    public bool grabLock = false;
    public bool neverDrop = false;
    public Collider[] SubColliders;
    public Rigidbody[] SubRigidbodies;
    public bool parentJoint = false;
    public Rigidbody secondaryBody;
    public GameObject oijaCursor;
    Coroutine oijaRoutine;


    //Lerp potato stuff
    public GameObject[] allSubObjects;
    public Vector3 idealPos;
    public Quaternion idealRot;
    public Vector3 grabbedRotation = Vector3.zero;
    public Vector3 grabbedPosition = Vector3.zero;

    //Lerpers
    public SmoothFollow smoothFollow;

    void Start()
    {
        // Only these three types gather all child colliders and rigidbodies, replacing any arrays
        // assigned in the inspector.
        if (grabType == GrabTypes.PILLOW
            || grabType == GrabTypes.GLOBE
            || grabType == GrabTypes.MAGAZINE)
        {
            SubColliders = GetComponentsInChildren<Collider>();
            SubRigidbodies = GetComponentsInChildren<Rigidbody>();
        }

        if (grabType == GrabTypes.MAGAZINE || grabType == GrabTypes.GLOBE)
        {
            // MAGAZINE and GLOBE need secondaryBody assigned; its starting local pose is stored as
            // idealPos and idealRot.
            idealPos = secondaryBody.transform.localPosition;
            idealRot = secondaryBody.transform.localRotation;
        }
    }

    [HideInInspector]
    public states state
    {
        get
        {
            return _state;
        }
        set
        {
            // The setter stores whatever UpdateState returns, which is the old state when the
            // change is refused.
            _state = UpdateState(value);
        }
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnGrab(bool isSilent = false)
    {
    }

    protected virtual void OnDrop()
    {
    }

    protected virtual void OnPull()
    {
    }

    protected virtual void OnFocus()
    {
    }

    protected virtual void OnBlur()
    {
    }

    protected virtual void OnTrigger()
    {
    }

    private states UpdateState(states newState)
    {
        // While one or more grabbers are in the list, every assignment is ignored and the current
        // state kept.
        if (grabbers.Count >= 1)
        {
            return _state;
        }

        states oldState = _state;
        // Runs before the IMMOBILE and DISABLE checks, so OnTrigger can fire even for a change
        // that is then refused.
        PreStateUpdate(newState);

        // IMMOBILE only leaves for ENABLE or DISABLE; for example, IMMOBILE to GRAB returns
        // IMMOBILE and calls no hook.
        if (oldState == states.IMMOBILE
            && newState != states.ENABLE
            && newState != states.DISABLE) return oldState;

        if (oldState == states.DISABLE && newState != states.ENABLE) return oldState;

        // Assigning the same state calls no On* hook.
        if (oldState == newState)
        {
            UpdateSameState(newState);
            return newState;
        }

        // The exit hook runs before the entry hook; for example, FOCUS to GRAB calls OnBlur, then
        // OnGrab.
        UpdateOldState(oldState, newState);
        UpdateNewState(oldState, newState);
        return newState;
    }

    void UpdateSameState(states state)
    {
    }

    public void ToggleCursor()
    {
        oijaCursor.SetActive(true);
        StartCoroutine(CoWaitAndDisable());
    }

    /// <summary>
    /// Polls each frame until state leaves FOCUS, then hides the cursor; ToggleCursor needs
    /// oijaCursor assigned.
    /// </summary>
    IEnumerator CoWaitAndDisable()
    {
        while (this.state == states.FOCUS)
        {
            yield return null;
        }
        oijaCursor.SetActive(false);
    }

    void UpdateOldState(states oldState, states newState)
    {
        switch (oldState)
        {
            case states.FOCUS:
                OnBlur();
                break;
            case states.GRAB:
                OnDrop();
                break;
        }
    }

    void UpdateNewState(states oldState, states newState)
    {
        switch (newState)
        {
            case states.DISABLE:
                OnDisable();
                break;
            case states.ENABLE:
                // OnEnable is called here only when leaving DISABLE; Unity also calls OnEnable and
                // OnDisable itself when the component is toggled.
                if (oldState == states.DISABLE) OnEnable();
                break;
            case states.FOCUS:
                OnFocus();
                break;
            case states.GRAB:
                if (!isSilentGrab)
                {
                    OnGrab(false);
                }
                else
                {
                    OnGrab(true);
                }
                // The silent flag is used by one grab and then reset, so each silent grab must be
                // requested again.
                isSilentGrab = false;
                break;
            case states.PULL:
                OnPull();
                break;
        }
    }

    private void PreStateUpdate(states state)
    {
        if (!isTriggered)
        {
            // OnTrigger fires on the first entry into GRAB or PULL.
            if (state == states.GRAB || state == states.PULL)
            {
                isTriggered = true;
                OnTrigger();
            }
        }

        if (isTriggered)
        {
            // Any other state clears the flag, so the next GRAB or PULL triggers again.
            if (state != states.GRAB && state != states.PULL)
            {
                isTriggered = false;
            }
        }
    }
}
