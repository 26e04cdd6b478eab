/*
 * A cartridge that is grabbed like any hand grabbable and keeps isBeingGrabbed true from grab or
 * pull until drop. Grabbing one that sits in a gameSystem asks that system to eject it first.
 * Freeze, UnFreeze, Disable and Enable switch its box collider and rigidbody for whatever holds
 * it, and Freeze and Disable also stop its return home.
 */
using UnityEngine;

public class CartridgeGrabbable : HandGrabbable {

	[Header("Cartridge Grabbable Options")]
	public ConsoleGames game;

    Collider myCollider;

    [HideInInspector]
    public bool isBeingGrabbed;
    [HideInInspector]
    public GameSystemCartridgeInput gameSystem;

	#region Unity Runtime Methods

	protected override void Awake () {
		base.Awake ();

        // Freeze, UnFreeze, Disable and Enable all use this, so the object needs a BoxCollider.
        myCollider = GetComponent<BoxCollider>();
	}

    protected override void OnGrab(bool isSilent = false)
    {
        base.OnGrab(false);

        if(gameSystem != null)
        {
            gameSystem.EjectCartridge(this);
        }
        isBeingGrabbed = true;
    }

    protected override void OnDrop()
    {
        base.OnDrop();

        isBeingGrabbed = false;
    }

    protected override void OnPull()
    {
        base.OnPull();

        isBeingGrabbed = true;
    }

    #endregion

    public void Freeze()
    {
        myCollider.isTrigger = true;
        myRigidbody.isKinematic = true;
        StopReturnHome();
    }

    public void UnFreeze()
    {
        myCollider.isTrigger = false;
        myRigidbody.isKinematic = false;

    }

    public void Disable()
    {
        myCollider.enabled = false;
        StopReturnHome();
    }

    public void Enable()
    {
        myCollider.enabled = true;
    }
}
