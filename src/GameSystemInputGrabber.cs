/*
 * Drives an animated console slot that holds one cartridge through a fixed cycle of four steps. It
 * starts holding defaultCart, ejects it after five seconds and releases it once the Ejected
 * animation plays. It then accepts a cartridge tagged FinalFiestaCartrage entering its trigger.
 * When the slot is that cartridge's only grabber it plays Load, and once Loaded is reached it asks
 * the Television, two seconds later, to show Final Fiesta. Every transition goes through the state
 * property, which Update advances by watching the animator.
 */
using System.Collections;
using UnityEngine;

public class GameSystemInputGrabber : BaseGrabber {
    enum State {
        LOADED,
        EJECT,
        EJECTED,
        LOAD,
    }

    public BaseGrabbable defaultCart;

    /* Public members */
    public Collider       gameSystemCollider;
    public Television     television;
    
    Animator              animator;    
    bool                  isDisabled = false;
    State _state;

    State state {
        get {
            return _state;
        }

        set {
            // Only the next state in the cycle LOADED, EJECT, EJECTED, LOAD is accepted, and any
            // other value is ignored with no effect. _state starts as LOADED (0), so EJECT (1)
            // matches (0+1)%4 = 1, while LOAD (3) would be dropped.
            int expected = (int)value;
            int actual   = ((int)_state + 1) % 4;

            if (expected != actual) {
                return;
            }

            switch (value) {
                case State.LOAD: {
                    // Stops the cartridge being grabbed and lets it pass through the console
                    // collider during the load animation.
                    Disable();
                    
                    animator.SetTrigger("Load");
                }
                break;

                case State.EJECT: {                    
                    animator.SetTrigger("Eject");
                }
                break;

                case State.EJECTED: {
                    Enable();
                }
                break;

                case State.LOADED: {
                    StartCoroutine(CoStartCartridge());
                }
                break;
            }
            _state = value;
        }
    }

    // ------------------------------------------------------------------------------------------------

    protected override void Awake () {
        base.Awake();

        animator        = GetComponentInParent<Animator>();
    }

    void Start () {        
        // Disable and Enable both use targetGrabbable, so Grab must run before them.
        Grab(defaultCart);
        Disable();
        Eject();
    }

    void Update () {
        // Only the EJECT and LOAD states wait on animations; the other two advance through the
        // setter alone.
        if (state == State.EJECT && AnimatorIsPlaying("Ejected")) {
            state = State.EJECTED;
        }

        if (state == State.LOAD && AnimatorIsPlaying("Loaded")) {
            state = State.LOADED;
        }
    }

    void OnTriggerEnter (Collider other) {
        // Cartridges are taken only while the slot is open (EJECTED) and nothing is held yet.
        if (state != State.EJECTED) {
            return;
        }

        if (!other.gameObject.CompareTag("FinalFiestaCartrage")) {
            return;
        }

        var cartridge = other.GetComponent<BaseGrabbable>();

        if (targetGrabbable == null && cartridge != null) {
            Grab(cartridge);
        }        
    }

    void OnTriggerExit (Collider other) {
        if (state != State.EJECTED) {
            return;
        }

        if (!other.gameObject.CompareTag("FinalFiestaCartrage")) {
            return;
        }

        var cartridge = other.GetComponent<BaseGrabbable>();

        // Only the cartridge actually held is released when something leaves the trigger.
        if (cartridge == targetGrabbable) {
            Drop(false, Vector3.zero);
        }
    }

    public override void OnOnlyGrabber () {
        base.OnOnlyGrabber();

        if (isDisabled) {
            return;
        }

        // Becoming the sole holder starts loading, but the setter ignores this unless the slot is
        // in EJECTED.
        state = State.LOAD;
    }

    public void Disable () {
        var collider = targetGrabbable.GetComponent<Collider>();
        targetGrabbable.isIgnoreGrab = true;
        
        Physics.IgnoreCollision(gameSystemCollider, collider, true);                
    }

    public void Enable () {
        var collider = targetGrabbable.GetComponent<Collider>();
        targetGrabbable.isIgnoreGrab = false;
        
        Physics.IgnoreCollision(gameSystemCollider, collider, false);
        // Enable also drops the held cartridge, so reaching EJECTED releases it.
        Drop(false, Vector3.zero);
    }

    protected override Quaternion GetGrabbedRotation () {
        return transform.rotation;
    }

    protected override Vector3 GetGrabbedPosition () {
        return transform.localPosition;
    }

    public void Eject () {
        StartCoroutine(CoEject());
    }

    IEnumerator CoEject () {        
        yield return new WaitForSeconds(5.0f);
        
        state = State.EJECT;
    }

    IEnumerator CoStartCartridge () {
        yield return new WaitForSeconds(2.0f);

        if (targetGrabbable.gameObject.CompareTag("FinalFiestaCartrage")) {
            television.ShowFinalFiesta();
        }
    }

    bool AnimatorIsPlaying (string stateName) {
        // Only animator layer 0 is checked.
        return animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);        
    }   
}
