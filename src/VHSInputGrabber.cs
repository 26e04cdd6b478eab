/*
 * A VHS slot that takes tapes through a trigger volume, moves them into a socket and tells the
 * player and the television to play them. A tape that enters while grabbed, pulled, held by more
 * than one hand or on layer 25 is queued, and whenever the slot is empty, CoCheckForInput inserts
 * the first queued tape no longer being grabbed. Any other tape is dropped by its grabber and
 * inserted at once. isEmpty, isWorking and isDisabled gate InsertVHS and EjectVHS, so a new insert
 * or eject waits until the running one finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valve.VR;

public class VHSInputGrabber : TriggerEventManager {

    public Collider VHSCollider;
    VHSPlayer vhsPlayer;
    public Transform socket;
    bool isDisabled;

    /// <summary>
    /// True while no tape occupies the slot; false from insertion until an eject completes.
    /// </summary>
    public bool isEmpty;
    /// <summary>
    /// True while a tape is flying in or being ejected; insert and eject calls are ignored during
    /// that time.
    /// </summary>
    bool isWorking;

    Coroutine flyToOriginCoroutine;
    public Television television;
    VHSGrabbable currentVHS;
    public VHSGrabbable defaultVHS;
    /// <summary>
    /// Tapes inside the trigger that were not inserted when they entered; each is removed when it
    /// exits.
    /// </summary>
    List<VHSGrabbable> vhsGrabbables = new List<VHSGrabbable>();
    void Awake() {
        vhsPlayer = GetComponentInParent<VHSPlayer>();
        if (television == null) {
            television = FindObjectOfType<Television>();
        }

    }

    void Start() {
        isEmpty = true;
        StartCoroutine(CoCheckForInput());
    
        // A default tape is seated at once, without the fly-in or the television call.
        if (defaultVHS != null) {
            EquipVHS(defaultVHS);
        }
    }
    
    protected override void OnTrustedTriggerEnter(Collider other) {
        if (!isEmpty || isDisabled) {
            return;
        }

        VHSGrabbable vhsGrabbable = other.GetComponent<VHSGrabbable>();

        if(vhsGrabbable.state == HandGrabbable.states.GRAB || vhsGrabbable.state == HandGrabbable.states.PULL || vhsGrabbable.grabbers.Count > 1 || vhsGrabbable.gameObject.layer == 25)
        {
            vhsGrabbables.Add(vhsGrabbable);
            return;
        }

        // Each grabber shows its hand rig again and drops the tape with zero velocity before the
        // slot takes it.
        for (int i = 0; i < vhsGrabbable.grabbers.Count; i++) {
            HandGrabber hG = (HandGrabber)vhsGrabbable.grabbers[i];
            if(hG != null) {
                hG.HandRigShow();
            }

            vhsGrabbable.grabbers[i].Drop(false, Vector3.zero);
        }
        InsertVHS(vhsGrabbable);
    }

    protected override void OnTrustedTriggerExit(Collider other) {
        vhsGrabbables.Remove(other.GetComponent<VHSGrabbable>());
    }

    IEnumerator CoCheckForInput() {

        while (true) {
            while (!isEmpty || isDisabled) {
                yield return null;
            }
            // Inserts at most one tape per frame: the first, in order of entry, that is not being
            // grabbed.
            for (int i = 0; i < vhsGrabbables.Count; i++) {
                if (!vhsGrabbables[i].isBeingGrabbed) {
                    InsertVHS(vhsGrabbables[i]);
                    break;
                }
            }

            yield return null;
        }
    }

    public void EquipVHS(VHSGrabbable vhsGrabbable) {
        currentVHS = vhsGrabbable;
        vhsGrabbable.Freeze();
        // The state goes through DISABLE and ENABLE to IMMOBILE, as in CoFlyToOrigin; IMMOBILE is
        // the state in which the tape's trigger asks this slot to eject it.
        vhsGrabbable.state = HandGrabbable.states.DISABLE;
        vhsGrabbable.transform.parent = socket.transform;
        isEmpty = false;
        isWorking = false;
        vhsGrabbable.transform.localPosition = Vector3.zero;
        vhsGrabbable.transform.localRotation = Quaternion.identity;
        vhsGrabbable.state = HandGrabbable.states.ENABLE;
        vhsGrabbable.state = HandGrabbable.states.IMMOBILE;
        if (vhsPlayer != null) {
            vhsPlayer.PlayTape();
        }
        vhsGrabbable.vcr = this;

    }

    public void InsertVHS(VHSGrabbable vhsGrabbable) {

        if (isWorking || isDisabled) {
            return;
        }

        currentVHS = vhsGrabbable;
        isWorking = true;
        vhsGrabbable.Freeze();
        vhsGrabbable.state = HandGrabbable.states.DISABLE; //Janky, but we want vhs grabbable to tell us the grabbers
        isEmpty = false;
        // SetParent keeps world position by default, so the tape starts its flight from where it
        // was.
        vhsGrabbable.transform.SetParent(null);
        vhsGrabbable.transform.SetParent(socket.transform);
        FlyToOrigin(vhsGrabbable);
        vhsGrabbable.vcr = this;
    }

    public void EjectVHS() {

        // Clearing currentVHS right away makes any second call return here until a new tape is
        // inserted.
        if (isWorking || isDisabled || currentVHS == null) {
            return;
        }
        isWorking = true;
        if (vhsPlayer != null) {
            vhsPlayer.EjectTape();
        }
        if (television != null) {
            television.EjectVHSTape();
        }
        StartCoroutine(CoEjectVHS(currentVHS));
        currentVHS = null;
    }

    IEnumerator CoEjectVHS(VHSGrabbable vhsGrabbable) {

        // The tape stays frozen in the socket for 1.4 s and is then released. For one more second
        // isEmpty stays false, so neither the queue nor a trigger entry can reinsert it.
        yield return new WaitForSeconds(1.4f);
        vhsGrabbable.state = HandGrabbable.states.ENABLE;
        vhsGrabbable.UnFreeze();
        vhsGrabbable.transform.parent = null;
        vhsGrabbable.vcr = null;
        vhsGrabbable.GetComponent<Rigidbody>().AddForce(transform.up, ForceMode.Impulse);
        yield return new WaitForSeconds(1);
        isEmpty = true;
        isWorking = false;
    }

    public void FlyToOrigin(VHSGrabbable vhsGrabbable) {

        // Only one fly-in runs at a time; starting a new one stops the previous one.
        if (flyToOriginCoroutine != null) {
            StopCoroutine(flyToOriginCoroutine);
        }
        flyToOriginCoroutine = StartCoroutine(CoFlyToOrigin(vhsGrabbable));
    }

    IEnumerator CoFlyToOrigin(VHSGrabbable vhsGrabbable) {

        while (true) {

            // Arrival is within 1 cm in world space, after which the tape snaps exactly onto the
            // socket.
            if (Vector3.Distance(vhsGrabbable.transform.position, socket.position) <= 0.01f) {

                vhsGrabbable.transform.localPosition = Vector3.zero;
                vhsGrabbable.transform.localRotation = Quaternion.identity;
                vhsGrabbable.state = HandGrabbable.states.ENABLE;
                vhsGrabbable.state = HandGrabbable.states.IMMOBILE;
                if(vhsPlayer != null) {
                    vhsPlayer.PlayTape();
                }
                // The television switches 1.2 s after the player starts, and isWorking stays true
                // until then.
                yield return new WaitForSeconds(1.2f);
                //Change TV broadcast
                if (television != null) {
                    television.PlayVHSTape(vhsGrabbable);
                }
                isWorking = false;
                yield break;

            }

            // Each frame covers 75% of the remaining local offset; for example, 0.2 m becomes
            // 0.05, then 0.0125, then about 0.003 m, so arrival takes a few frames at any frame
            // rate.
            vhsGrabbable.transform.localPosition = Vector3.Lerp(vhsGrabbable.transform.localPosition, Vector3.zero, 0.75f);
            vhsGrabbable.transform.localRotation = Quaternion.Lerp(vhsGrabbable.transform.localRotation, Quaternion.identity, 0.75f);
            yield return null;
        }
    }


    void DisableCartridge(VHSGrabbable vhsGrabbable) {
        vhsGrabbable.Disable();
    }

    /// <summary>
    /// This blocks new inserts and ejects only; a fly-in already running still completes.
    /// </summary>
    public void Disable() {
        isDisabled = true;
    }

    public void Enable() {
        isDisabled = false;
    }
}
