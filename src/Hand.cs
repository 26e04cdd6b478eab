/*
 * Makes this object follow one VR controller and highlight nearby grabbable items. Each frame,
 * Update finds the left and right controller objects by tag if none are assigned, copies the
 * chosen controller's pose onto the hand and reads the trigger. On trigger release it lets go of
 * the held item. Collisions and trigger overlaps with objects tagged "projectile" or "Handle" keep
 * one Interactable highlighted at a time. dropItem releases the item, shows the hand model again
 * and schedules colliderWait.
 */
using UnityEngine;
using Valve.VR;

public class Hand : MonoBehaviour {
	//Variables
	public bool right;
	public GameObject rController;    // rController prefabs
	public GameObject lController;
	public VRController vrcontrol;
	[Space(10)]
	[Header("Misc vars")]
    public int deviceIndex = -1;

	[Space(10)]
	[Header("Models")]
	public GameObject HandMale;           //Prefab of the male hand
	[HideInInspector]
	Animator HandMaleAnim;
	Animator HandFemaleAnim;
	Animator HandRobotAnim;
	GameObject currentHand;
	Animator currentAnim;
	BoxCollider handCollider;
	public Interactable item;
	Interactable highlightedItem;
	public Rigidbody RB;
	/// <summary>
	/// Set true on the frame the trigger goes down and false on the frame it comes up, so it reads
	/// as held in between.
	/// </summary>
	public bool trigDown = false;
	public Camera camUI;
	public EVRButtonId menuButton;
	public string menuString = "EVRButtonId_";

	public Vector3 pos;
	public bool local = false;
	bool enterDPad = false;
	bool exitDPad = false;

	public int index{get {return deviceIndex;}}


	//Functions
	void Awake(){
		RB = GetComponent<Rigidbody>();
		handCollider = GetComponent<BoxCollider> ();
		currentHand = HandMale;

	}
	void Update(){

		// The tag search repeats every frame until a match exists, so a controller assigned in the
		// inspector skips it.
		if (rController == null) {
			rController = GameObject.FindWithTag ("controlRight");
		}

		if (lController == null) {
			lController = GameObject.FindWithTag ("controlLeft");
		}

		// Captured before the snap below, so pos holds where the hand was before this frame's
		// move.
		pos = transform.position;

		if (right && rController != null) {
			transform.rotation = rController.transform.rotation;
			transform.position = rController.transform.position;
			deviceIndex = VRController.rightIndex;
		}

		if (!right && lController != null) {
			transform.rotation = lController.transform.rotation;
			transform.position = lController.transform.position;
			deviceIndex = VRController.leftIndex;
		}

        // Both hands read the trigger from the right device index, and release uses that index, so
        // the item takes the right controller's velocity.
        if (VRController.rightIndex != -1)
        {
            SteamVR_Controller.Device device = SteamVR_Controller.Input(VRController.rightIndex);
            if (device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger))
            {
                trigDown = true;
            }
            else if (device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_SteamVR_Trigger))
            {
                trigDown = false;
                if (item != null)
                {
                    item.release(VRController.rightIndex);
                }
            }
        }
	}
	/// <summary>
	/// Called only by name through Invoke in dropItem, so renaming it silently stops the collider
	/// being re-enabled.
	/// </summary>
	void colliderWait(){
		handCollider.enabled = true;
	}
    /// <summary>
    /// Clears the old highlight first so only one item glows; touching the same item again turns
    /// its glow off and straight back on.
    /// </summary>
    void grabItem(Collider c)
    {
        if (highlightedItem != null)
        {
            highlightedItem.highlight(false);
            highlightedItem = null;
        }
        highlightedItem = c.GetComponent<Interactable>();
        highlightedItem.highlight(true);
    }

    /// <summary>
    /// Also true while a tagged trigger overlaps the hand, even when nothing is held.
    /// </summary>
    public bool hasItem(){
		return (item != null || inTrigger);
	}


	public void dropItem(){
		if(item != null){
            item.release(VRController.rightIndex);
            item = null;
            currentHand.SetActive(true);

            // The hand collider comes back on 0.3 s after the drop.
            Invoke("colliderWait",.3f);
		}
	}

	public float getCurrentAnimFloat(){
		return currentAnim.GetFloat("Blend");
	}

	//-------A little interaction Detection------------
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "projectile")
        {
            print("ifeelyourhand");
        }
        // Both tags fall through to the same branch.
        switch (collision.collider.tag)
        {
	    case "projectile":
	    case "Handle":
            grabItem(collision.collider);
        break;
        }
    }



	void OnCollisionStay(Collision collision)
    {
		// Repeating the enter logic every physics step keeps the touched item highlighted while
		// contact lasts.
		OnCollisionEnter (collision);
    }

    void OnCollisionExit(Collision collision)
    {
        switch (collision.collider.tag)
        {
	    case "projectile":
	    case "Handle":
            if (highlightedItem != null)
            {
                highlightedItem.highlight(false);
                highlightedItem = null;
            }
        break;
        }
    }

    bool inTrigger = false;

    void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
	    case "projectile":
	    case "Handle":
            inTrigger = true;
            grabItem(other);
        break;
        }
    }

    void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
	    case "projectile":
	    case "Handle":
            // Any tagged collider leaving clears both the flag and the highlight, even if another
            // tagged collider still overlaps.
            inTrigger = false;
            if (highlightedItem != null)
            {
                highlightedItem.highlight(false);
                highlightedItem = null;
            }
        break;
        }
    }
}
