/*
 * Tracks the shotgun's tube magazine: shells are pushed onto stacks as they load, and are taken
 * from the chamber or popped as they eject, while shellsInTube counts them. AddShell animates each
 * shell into the tube or chamber and reparents it after a short delay. SpendThis marks a shell as
 * fired, and EjectShell throws one out and updates the shotgun's ammo counts. The x-ray methods
 * swap shell materials using the last renderer snapshot, and Update slides this object toward the
 * tubePos point that matches the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TubeLoadedShells : MonoBehaviour {

	public bool xRay;
	public int shellsInTube;
	public GameObject shell;
	public LoaderShell lShell;
	/// <summary>
	/// Shells in load order, newest on top; SpendThis reads the top and EjectShell pops it.
	/// </summary>
	public Stack <GameObject> shells = new Stack<GameObject> (5);
	public Stack <Transform> shellsTranStack = new Stack<Transform> (5);
	public LoaderShell[] lShells = new LoaderShell[5];
	float rate = 0.5f;
	public Shotgun shotgun;
	[HideInInspector]
	public Rigidbody rb;
	public Transform shellEjectTrans;
	public bool visualDebug;
	public ChamberLoad chamberLoad;
	public MeshRenderer shellRend;
	public GameObject chamberedRound;
	public Pump pump;
	public int placement;
	public ControllerAssign contAssign;
	public Material shellMat;
	public Material xRayShellMat;
	public Material xRayShellChamberMat;
	/// <summary>
	/// AssignXRayRends copies this into xRayRendsArray; ToArray lists the top first, so index 0 is
	/// the newest shell.
	/// </summary>
	public Stack<MeshRenderer> xRayRends = new Stack<MeshRenderer>(5);
	public MeshRenderer[] xRayRendsArray = new MeshRenderer[5];
	public bool xRayShellsLoaded;
	public Transform[] shellTrans = new Transform[5];
	public GameObject[] stackedShells;
	public GameObject pushInShell;
	public Animator pushAnim;
	public GameObject chamberPushShell;
	public Animator chamberAnim;
	public GameObject currLoadingShell;
	public GameObject currChamberShell;
	public int currShellPosition;
	public Transform chamberRound;
	float smokeTime = .8f;
	public LineRenderer[] smokeRends;
	public Animator underPlateAnim;
	public Transform[] tubePos = new Transform[5];
	public LoadShotgun loadShotgun;
	public bool chamberSpent;
	public Material xRayShellGoldMat;
	public Material shellGoldMat;
	public bool ShellAddedSinceArrayCreated;
	public bool nightMare;

	/// <summary>
	/// Snaps each lShells entry to the matching shellTrans slot, marks it as in the gun and pushes
	/// it onto the stacks in slot order, so slot 4 ends on top. Every lShells entry must be
	/// assigned and shellTrans must be at least as long, or the loop throws. The chamber and the
	/// controller input are set up only after the stacks are filled.
	/// </summary>
	public void GrabInitialAmmo () {
		for (int i = 0; i < lShells.Length; i++) {
			lShells [i].gameObject.transform.parent = shellTrans [i].transform;
			lShells [i].gameObject.transform.localPosition = Vector3.zero;
			lShells[i].transform.position = shellTrans[i].position;
			lShells[i].transform.rotation = shellTrans[i].rotation;
			lShells [i].gameObject.tag = "Untagged";
			lShells [i].gameObject.layer = 0;
			lShells [i].inGun = true;
			shells.Push (lShells[i].gameObject);
			shellsTranStack.Push (shellTrans[i].transform);
			xRayRends.Push (lShells [i].rend);
		}

		xRayRendsArray = xRayRends.ToArray ();

		shotgun.ChamberRound ();

		contAssign.InitializeInput ();
	}

	/// <summary>
	/// Marks one shell as fired: the chambered round if there is one, otherwise the shell on top of
	/// the stack; with neither, nothing happens.
	/// </summary>
	public void SpendThis () {
		if (chamberedRound != null) {
			pump.shotgunHasBeenShot = true;
			chamberSpent = true;
			LoaderShell chamberShell = chamberedRound.GetComponent<LoaderShell> ();
			chamberShell.spent = true;
			// Red on the chamber x-ray material marks a fired chambered round when AssignXRayRends
			// applies it.
			xRayShellChamberMat.color = Color.red;
			Effect smokeEffect = ObjectPool.instance.GetObjectForType ("ComboSmoke");
			smokeEffect.transform.parent = chamberShell.transform;
			smokeEffect.transform.localPosition = new Vector3 (0, -0.045f, 0);
			smokeEffect.StartEffect ();
			// EjectShell later turns these smoke line renderers on.
			smokeRends = smokeEffect.GetComponentsInChildren<LineRenderer> ();
			shellRend = chamberShell.gameObject.GetComponent<LoaderShell> ().rend;
			if (visualDebug) {
				chamberShell.spentShell.SetActive (true);
			}
		} else if (shells.Count > 0) {

			LoaderShell tempLShell = shells.Peek ().GetComponent<LoaderShell> ();
			tempLShell.spent = true;
			Effect smokeEffect = ObjectPool.instance.GetObjectForType ("ComboSmoke");
			smokeEffect.transform.parent = tempLShell.transform;
			smokeEffect.transform.localPosition = new Vector3 (0, -0.045f, 0);
			smokeEffect.StartEffect ();
			shellRend = tempLShell.gameObject.GetComponent<LoaderShell> ().rend;
			// A fired tube shell is hidden, and smokeRends is left as it was.
			shellRend.enabled = false;
		}
	}

	/// <summary>
	/// Pushes the shell onto the stacks, strips its motion and gravity, and parents it to an
	/// animated pusher for the chamber or the tube. After 0.25 s a coroutine moves it to its
	/// resting transform. currLoadingShell holds it for that coroutine, so a second call within
	/// 0.25 s replaces it before the first coroutine resumes.
	/// </summary>
	public void AddShell (GameObject lastShell, LoaderShell loaderShell, bool chamberLoaded) {
		xRayRends.Push (lastShell.GetComponentInChildren<MeshRenderer> ());
		if (!shotgun.autoReload) {
			AssignXRayRends ();
		}
		// The slot is the count before incrementing: with 3 shells the new one goes to lShells[3]
		// and the count becomes 4. At 5, no slot is written.
		if (lShells.Length > shellsInTube) {
			lShells [shellsInTube] = loaderShell;
		}
		if (visualDebug) {
			loaderShell.rend.material = xRayShellMat;
		}
		shellsInTube++;
		lastShell.layer = 0;
		// The count stops at 5 even though shells keeps growing with every call.
		if (shellsInTube > 5) {
			shellsInTube = 5;
		}
		shells.Push (lastShell);
		Rigidbody tempRB = lastShell.GetComponentInParent<Rigidbody> ();
		tempRB.velocity = Vector3.zero;
		tempRB.angularVelocity = Vector3.zero;
		tempRB.useGravity = false;
		// Only one of the two branches below runs, chosen by chamberLoaded.
		if (chamberLoaded) {
			shotgun.emptied = false;
			lastShell.transform.parent = chamberPushShell.transform;
			lastShell.transform.localPosition = Vector3.zero;
			lastShell.transform.localRotation = Quaternion.identity;
			chamberAnim.Play ("intoChamber");
			tempRB.isKinematic = true;
			currLoadingShell = lastShell;
			StartCoroutine (ReparentChamberShell ());
		}

		if (!chamberLoaded) {
			lastShell.transform.parent = pushInShell.transform;
			lastShell.transform.localPosition = Vector3.zero;
			lastShell.transform.localRotation = Quaternion.identity;
			pushAnim.Play ("intoGun");
			underPlateAnim.SetTrigger ("addShell");
			tempRB.isKinematic = true;
			currLoadingShell = lastShell;
			StartCoroutine (ReparentShell ());
		}
	}

	/// <summary>
	/// Moves the shell from the chamber pusher onto chamberRound after 0.25 s of the intoChamber
	/// animation, then resets that animation.
	/// </summary>
	IEnumerator ReparentChamberShell () {
		yield return new WaitForSeconds (0.25f);
		currLoadingShell.transform.parent = chamberRound;
		currLoadingShell.transform.localPosition = Vector3.zero;
		currLoadingShell.transform.rotation = chamberRound.rotation;
		chamberAnim.Play ("resetChamberShell");
	}

	IEnumerator ReparentShell () {
		yield return new WaitForSeconds (0.25f);
		if (shotgun.autoReload) {
			// With autoReload the shell is hidden in the tube; EjectShell shows it again.
			currLoadingShell.SetActive (false);
		}
		// The slot is the stack's top index, clamped to the last shellTrans. With 6 stacked shells
		// the index would be 5, so the shell sits at slot 4.
		if (shellTrans.Length > shells.Count - 1) {
			currLoadingShell.transform.parent = shellTrans [shells.Count - 1].transform;
			currLoadingShell.transform.localPosition = Vector3.zero;
			currLoadingShell.transform.rotation = shellTrans [shells.Count - 1].transform.rotation;
			pushAnim.Play ("resetShell");
		} else {
			currLoadingShell.transform.parent = shellTrans [shellTrans.Length - 1].transform;
			currLoadingShell.transform.localPosition = Vector3.zero;
			currLoadingShell.transform.rotation = shellTrans [shellTrans.Length - 1].transform.rotation;
			pushAnim.Play ("resetShell");
		}
	}

	/// <summary>
	/// Rebuilds the snapshot, then gives every shell that is not on the ground an x-ray material.
	/// Unspent shells get the plain one and gold shells the gold one; gold wins because it is set
	/// second. Spent non-gold shells keep their material. The chambered round gets the chamber
	/// material when spent, or the plain x-ray one otherwise, again overridden by gold.
	/// </summary>
	public void AssignXRayRends () {
		ShellAddedSinceArrayCreated = false;
		xRayRendsArray = xRayRends.ToArray ();
		for (int i = 0; i < xRayRendsArray.Length; i++) {
			if (xRayRendsArray [i] != null) {
				LoaderShell tempLoader = xRayRendsArray [i].gameObject.GetComponentInParent<LoaderShell> ();
				if (!tempLoader.OnGround) {
					if (!tempLoader.spent){
						xRayRendsArray [i].material = xRayShellMat;
					}
					if (tempLoader.gold) {
						xRayRendsArray [i].material = xRayShellGoldMat;
					}
				}
			}
		}
		if (chamberedRound != null && chamberSpent) {
			chamberedRound.GetComponentInParent<LoaderShell> ().rend.material = xRayShellChamberMat;
			if (chamberedRound.GetComponentInParent<LoaderShell> ().gold) {
				chamberedRound.GetComponentInParent<LoaderShell> ().rend.material = xRayShellGoldMat;
			}
		}
		if (chamberedRound != null && !chamberSpent) {
			chamberedRound.GetComponentInParent<LoaderShell> ().rend.material = xRayShellMat;
			if (chamberedRound.GetComponentInParent<LoaderShell> ().gold) {
				chamberedRound.GetComponentInParent<LoaderShell> ().rend.material = xRayShellGoldMat;
			}
		}
	}

	/// <summary>
	/// Restores normal or gold materials only on the last snapshot, so shells pushed since the last
	/// AssignXRayRends keep their x-ray material.
	/// </summary>
	public void DisableXRay () {
		for (int i = 0; i < xRayRendsArray.Length; i++) {
			if (xRayRendsArray [i] != null) {
				LoaderShell tempLoader = xRayRendsArray [i].gameObject.GetComponentInParent<LoaderShell> ();
				xRayRendsArray [i].material = shellMat;
				if (tempLoader.gold) {
					xRayRendsArray [i].material = shellGoldMat;
				}
			}
		}

		if (chamberedRound != null) {
			// The plain material goes on the round's first child MeshRenderer, but gold goes on
			// its LoaderShell renderer, which may be a different renderer.
			chamberedRound.GetComponentInChildren<MeshRenderer> ().material = shellMat;
			if (chamberedRound.GetComponentInParent<LoaderShell> ().gold) {
				chamberedRound.GetComponentInParent<LoaderShell> ().rend.material = shellGoldMat;
			}
		}
	}

	// Update is called once per frame
	public void Update () {
		// Taken before the clamp below, so it reflects the raw count.
		currShellPosition = shellsInTube - 1;
		if (shellsInTube > 5) {
			shellsInTube = 5;
		}
		// Moves at most 0.01 units per frame. With 1 to 4 shells, an emptied gun targets
		// tubePos[shellsInTube] and a loaded one tubePos[shellsInTube - 1]: for 3 shells,
		// tubePos[3] or tubePos[2]. At 5 the target is tubePos[4], and at 0 the object stays put.
		if (shellsInTube >= 1 && shellsInTube <= 4 && shotgun.emptied) {
			transform.position = Vector3.MoveTowards (transform.position, tubePos [shellsInTube].position, 0.01f);
		}
		if (shellsInTube >= 1 && shellsInTube <= 4 && !shotgun.emptied) {
			transform.position = Vector3.MoveTowards (transform.position, tubePos [currShellPosition].position, 0.01f);
		}

		if (shellsInTube == 5) {
			transform.position = Vector3.MoveTowards (transform.position, tubePos [4].position, 0.01f);
		}
	}

	/// <summary>
	/// True only when a round is chambered and flagged spent; it also caches that round in shell
	/// and lShell.
	/// </summary>
	public bool CheckForSpentShell () {
		if (chamberedRound != null) {
			shell = chamberedRound;
			lShell = shell.GetComponent<LoaderShell> (); 
			if (lShell.spent) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// Takes the chambered round when the tube count is above zero. Otherwise it pops the stack,
	/// and if the stack is empty it reuses the shell already cached in the shell field.
	/// </summary>
	public void EjectShell (Vector3 contVel) {

		// A controller speed above 0.1 is replaced by a random backward z between -0.05 and
		// -0.001. At or below 0.1, the controller's own z is used.
		float throwForce = Vector3.Distance (Vector3.zero, contVel);
		if (throwForce > 0.1f) {
			float zVel = Random.Range (-0.001f, -0.05f);
			contVel = new Vector3 (0, 0, zVel);
		}
		pump.chamberRound = null;
		if (shellsInTube > 0 && chamberedRound != null) {
			shell = chamberedRound;
			lShell = shell.GetComponent<LoaderShell>(); 
			chamberedRound = null;
		} else {
			if (shells.Count > 0) {
				shell = shells.Pop();
			}
			lShell = shell.GetComponent<LoaderShell>();
		}
		// shellsInTube must be at least 1 here, as 0 gives index -1. The slot and the count drop
		// before the ejectable check, so they change even when the rest is skipped.
		lShells [shellsInTube - 1] = null;
		shellsInTube--;
		if (shell != null && shotgun.ejectable) {
			if (VRController.rightIndex != -1) {
				// A 500-microsecond pulse on the rear controller, whenever a right controller
				// index is known.
				var contRight = SteamVR_Controller.Input((int)contAssign.rearController.index);
				contRight.TriggerHapticPulse (500, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
			}
			// Relies on smokeRends holding at least two renderers from SpendThis.
			if (smokeRends [1] != null) {
				smokeRends [0].enabled = true;
				smokeRends [1].enabled = true;
			}

			if (shotgun.autoReload) {
				shell.SetActive (true);
			}
			if (lShell.gold) {
				lShell.rend.material = shellGoldMat;
				if (!nightMare) {
					loadShotgun.StopGoldenizeEffect ();
					shotgun.goldShellInChamber = false;
				}
			} else {
				lShell.rend.material = shellMat;
			}
			pump.shotgunHasBeenShot = false;
			chamberSpent = false;
			shotgun.disableChamberRound = false;
			shell.layer = 19;
			shell.SetActive (true);
			shell.transform.parent = null;
			rb = shell.GetComponent<Rigidbody> ();
			rb.isKinematic = false;
			shell.SetActive (true);
			rb.useGravity = true;
			shell.transform.position = shellEjectTrans.position;
			// The integer Random.Range gives 0 to 9 on each axis.
			rb.angularVelocity = new Vector3 (Random.Range (0, 10), Random.Range (0, 10), Random.Range (0, 10));
			// The push is 600 times the absolute z: z = -0.03 gives a force of 18 along the
			// shell's right.
			float absZ = Mathf.Abs (contVel.z * 3);
			rb.AddForce (shell.transform.right * (200f * absZ));
			shotgun.ejectable = false;
			// displayAmmo drops only for an unfired shell, while ammo drops for every shell
			// ejected here. Ammo at 1 clears chambered, and reaching 0 flags the pump as shot.
			if (!lShell.spent) {
				shotgun.displayAmmo--;
			}
			if (shotgun.ammo == 1) {
				shotgun.chambered = false;
			}
			shotgun.ammo--;
			if (shotgun.ammo == 0) {
				pump.shotgunHasBeenShot = true;
			}
			lShell.OnGround = true;
			lShell.enabled = true;
			lShell.startTime = Time.time;
			lShell.inGun = false;
			chamberLoad.chamberEmpty = true;
			// A new round is prepared only while the tube still holds shells.
			if (shellsInTube > 0) {
				shotgun.PrepareChamberRound ();
			}
		}
	}
}
