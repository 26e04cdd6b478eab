/*
 * A VHS tape grabbable whose flags and physics switches are driven by VHSInputGrabber. Grabbing or
 * pulling marks it held and dropping clears that mark. Triggering it while it sits immobile in a
 * player asks that player to eject it.
 */
using UnityEngine;
using Valve.VR;
using UnityEngine.Audio;

public class VHSGrabbable : HandGrabbable {

    [Header("VHS Grabbable Options")]
    Collider myCollider;
    [HideInInspector]
    public bool isBeingGrabbed;
    [HideInInspector]
    public VHSInputGrabber vcr;
    public VHSTape type;
    public string movieTextureTag = "duck season commercial static";
    protected override void Awake() {
        base.Awake();
        myCollider = GetComponent<BoxCollider>();
        grabType = GrabTypes.VHS;
    }

    protected override void OnGrab(bool isSilent = false) {
        base.OnGrab(false);
        isBeingGrabbed = true;
    }

    protected override void OnDrop() {
        base.OnDrop();
        isBeingGrabbed = false;
    }

    protected override void OnPull() {
        base.OnPull();
        isBeingGrabbed = true;
    }

    protected override void OnTrigger() {
        base.OnTrigger();
        // The eject request happens only in the IMMOBILE state, which the input grabber sets once
        // a tape is seated.
        if(state != states.IMMOBILE) {
            return;
        }
        if (vcr != null) {
            vcr.EjectVHS();
        }
    }

    public void Freeze() {
        // Turns off the collider and physics so the slot can parent and move the tape by script;
        // UnFreeze reverses all three settings.
        myCollider.isTrigger = true;
        myCollider.enabled = false;
        myRigidbody.isKinematic = true;
    }

    public void UnFreeze() {
        myCollider.isTrigger = false;
        myCollider.enabled = true;
        myRigidbody.isKinematic = false;
    }

    public void Disable() {
        myCollider.enabled = false;
    }

    public void Enable() {
        myCollider.enabled = true;
    }
}
