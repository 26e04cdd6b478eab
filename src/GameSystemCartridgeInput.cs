/*
 * Seats game cartridges in a console socket and reports them to a Television. A cartridge entering
 * the trigger is inserted at once, unless it is being grabbed or pulled, has more than one grabber
 * or is on layer 25. Such a cartridge is queued instead, and CoCheckForInput later inserts the
 * first queued one that nobody holds, once the socket is empty and enabled. Insertion freezes the
 * cartridge, parents it to the socket, glides it to the socket origin and starts its game, and
 * ejection undoes this. isEmpty, isDisabled and currentCartridge are shared by every path, and
 * insert, equip and eject all do nothing while isDisabled is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameSystemCartridgeInput : TriggerEventManager {
    /* Public members */
    public Television                television;
    public Transform                 socket;
    public bool                      isEmpty;
    public CartridgeGrabbable        currentCartridge;
    public CartridgeGrabbable        defaultCartridge;
    public AudioSource               audioSource;
    public AudioClip                 insertAudioClip;
    public AudioClip                 ejectAudioClip;
    
    List<CartridgeGrabbable> cartridges = new List<CartridgeGrabbable>();
    Coroutine                tempDisableCartrigeCoroutine;
    Coroutine                flyToOrigincoroutine;
    bool                     isDisabled     = false;
    bool                     isWorking      = false;
           
    // ------------------------------------------------------------------------------------------------

    void Awake () {
        // Falls back to the first Television found in the scene when none is assigned in the
        // inspector.
        if (television == null) {
            television = FindObjectOfType<Television>();
        }
    }

    void OnDessertBossStart ()
    {

    }

    void OnDessertBossEject ()
    {

    }

    void Start () {
        isEmpty = true;
        // The polling loop runs for the object's whole life and idles while the socket is full or
        // disabled.
        StartCoroutine(CoCheckForInput());

        // A default cartridge is seated without a sound and without starting its game. Enable must
        // come first because EquipCartridge returns early while isDisabled is set. The socket is
        // left disabled afterwards, so it stays locked until Enable is called.
        if (defaultCartridge != null) {
            Enable();
            EquipCartridge(defaultCartridge);
            Disable();
        }
    }
    
    protected override void OnTrustedTriggerEnter (Collider other) {
        // While a cartridge is seated or the socket is disabled, entries are ignored and not
        // queued either.
        if (!isEmpty || isDisabled) {
            return;
        }

        var cartridge = other.GetComponent<CartridgeGrabbable>();

        // Cartridges still being handled are only queued, and CoCheckForInput inserts them once
        // isBeingGrabbed is false.
        if (cartridge.state == BaseGrabbable.states.PULL || cartridge.grabbers.Count > 1 || cartridge.state == BaseGrabbable.states.GRAB || cartridge.gameObject.layer == 25) {
            cartridges.Add(cartridge);
            return;
        }

        var input = FindObjectOfType<FPS_PlayerInput>();

        // Each grabber is cast to HandGrabber, so every entry is expected to be one. If the player
        // is inspecting, the method returns before inserting and the cartridge stays where it is.
        for (int i = 0; i < cartridge.grabbers.Count; i++) {
            var grabber = (HandGrabber)cartridge.grabbers[i];
            
            if (grabber != null) {
                if (input && input.isInspecting) {
                    return;
                }

                // Presses the hand's trigger and sets its grip state back to ENABLE before the
                // socket takes the cartridge; the player input's holdCount is reset too.
                grabber.OnTriggerDepressed();
                grabber.gripState = HandGrabber.GripState.ENABLE;
                
                if (input) {                
                    input.holdCount = 0;
                }
            }            
        }

        InsertCartridge(cartridge);
    }

    protected override void OnTrustedTriggerExit (Collider other) {
        // Leaving the trigger dequeues the cartridge, and List.Remove does nothing if it was never
        // queued.
        cartridges.Remove(other.GetComponent<CartridgeGrabbable>());
    }

    IEnumerator CoCheckForInput () {
        while (true) {
            while (!isEmpty || isDisabled) {
                yield return null;
            }

            // At most one cartridge is inserted per frame. After InsertCartridge the socket is
            // full, so the wait above takes over again. Inserted cartridges stay in the list until
            // they leave the trigger.
            for (int i = 0; i < cartridges.Count; i++) {
                if (!cartridges[i].isBeingGrabbed) {
                    InsertCartridge(cartridges[i]);
                    break;
                }
            }
            
            yield return null;
        }
    }

    void TempDisableCartrige (CartridgeGrabbable cartridge) {
        // Any running disable window is stopped before a new one begins.
        if (tempDisableCartrigeCoroutine != null) {
            StopCoroutine(tempDisableCartrigeCoroutine);
        }
        tempDisableCartrigeCoroutine = StartCoroutine(CoTempDisableCartrige(cartridge));
    }

    IEnumerator CoTempDisableCartrige (CartridgeGrabbable cartridge) {        
        cartridge.Disable();
        
        // The cartridge stays disabled for two seconds after being seated.
        yield return new WaitForSeconds(2.0f);

        cartridge.Enable();
    }
    
    public void InsertCartridge (CartridgeGrabbable cartridge) {
        if (isDisabled) {
            return;
        }

        audioSource.PlayOneShot(insertAudioClip);
        EquipCartridge(cartridge);
        StartPlayingCartridge(cartridge);
    }

    /// <summary>
    /// Used for the DESSERTBOSS game. It locks the socket for ten seconds, then unlocks it, ejects
    /// the cartridge and launches it out.
    /// </summary>
    IEnumerator CoDessertBossPlay () 
    {
        Disable();
        yield return null;
        OnDessertBossStart();
        yield return new WaitForSeconds(10);
        Enable();

        // The direction and rigidbody are read before EjectCartridge, which clears
        // currentCartridge. The cartridge is pushed along its own down axis, adding 4 units per
        // second to its velocity regardless of mass.
        Vector3    forward = -currentCartridge.transform.up;
        Rigidbody  rigid   = currentCartridge.GetComponent<Rigidbody>();
        EjectCartridge(currentCartridge);
        rigid.AddForce(forward * 4f, ForceMode.VelocityChange);

        OnDessertBossEject();
    }

    public void EjectCartridge (CartridgeGrabbable cartridge) {
        if (isDisabled) {
            return;
        }

        audioSource.PlayOneShot(ejectAudioClip);

        currentCartridge      = null;

        cartridge.UnFreeze();        
        isEmpty               = true;        
        cartridge.transform.parent = null;
        // Clears the link back to this socket that EquipCartridge set.
        cartridge.gameSystem  = null;
        
        if (television != null) {
            television.EjectGame();
        }
    }

    public void StartPlayingCartridge (CartridgeGrabbable cartridge) {
        if (television != null) {
            television.PlayGameCartridge(cartridge.game);

            // Only DESSERTBOSS starts the timed auto-eject, and only when a Television exists.
            if(cartridge.game == ConsoleGames.DESSERTBOSS)
            {
                StartCoroutine(CoDessertBossPlay());
            }
        }
    }
    
    public void EquipCartridge (CartridgeGrabbable cartridge) {
        if (isDisabled) {
            return;
        }

        currentCartridge          = cartridge;        
        // Marking the socket full here also pauses CoCheckForInput.
        isEmpty                   = false;
        TempDisableCartrige(cartridge);
        
        cartridge.Freeze();
        // Parenting first makes the socket origin the local zero point that CoFlyToOrigin moves
        // toward.
        cartridge.transform.parent = socket.transform;
        
        FlyToOrigin(cartridge.transform);        

        cartridge.gameSystem = this;
    }

    public void FlyToOrigin (Transform trans) {
        if (flyToOrigincoroutine != null) {
            StopCoroutine(flyToOrigincoroutine);
        }
        flyToOrigincoroutine = StartCoroutine(CoFlyToOrigin(trans));
    }

    IEnumerator CoFlyToOrigin (Transform trans) {        
        while (true) {
            // Each frame closes 75% of the remaining local offset until the world distance is 0.01
            // or less. With unit scale, an offset of 0.4 becomes 0.1, then 0.025, then 0.00625,
            // and on the fourth frame it snaps exactly to the origin.
            if (Vector3.Distance(trans.position, socket.position) <= 0.01f) {                
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                break;
            }            
            trans.localPosition = Vector3.Lerp(trans.localPosition, Vector3.zero, 0.75f);
            trans.localRotation = Quaternion.Lerp(trans.localRotation, Quaternion.identity, 0.75f);

            yield return null;
        }
    }

    public void Disable () {
        if (currentCartridge != null) {
            // Leaves a seated cartridge in the IMMOBILE state while the socket is locked, and
            // Enable sets it back to ENABLE.
            currentCartridge.state = BaseGrabbable.states.ENABLE;
            currentCartridge.state = BaseGrabbable.states.IMMOBILE;            
        }
        isDisabled = true;
    }

    public void Enable () {
        if (currentCartridge != null) {
            currentCartridge.state = BaseGrabbable.states.ENABLE;
        }
        isDisabled = false;
    }
}
