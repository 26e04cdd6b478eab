/*
 * Loads shells tagged loadShell into the tube through trigger enter, trigger stay or
 * AutoLoadShell. Each load raises ammo and displayAmmo, clears the held shell and passes the shell
 * to AddShell as a tube load, not a chamber load. While the pump's chamber is open, the trigger
 * slides the pump forward and loads nothing on that call.
 */
using UnityEngine;

public class UnderLoadTrigger : MonoBehaviour {
	public LoadShotgun loadShotgun;
	public Shotgun shotgun;
	public TubeLoadedShells tubeLoaded;
	public AudioSource gunAudio;
	public AudioClip[] loadClip = new AudioClip[3];
	public AudioClip buzzClip;
	public Pump pump;
	public GameObject underPlatePivot;
	public ShotgunTutorial tutorial;
	public Animator forwardHandAnim;
	public SwitchHands switchHands;

	/// <summary>
	/// Counts and loads the shell with no chamber check, animation, tutorial flag, physics change
	/// or sound.
	/// </summary>
	public void AutoLoadShell(GameObject other) {
		LoaderShell loaderShell = other.GetComponent<LoaderShell> ();
		loaderShell.inGun = true;
		shotgun.ammo++;
		shotgun.displayAmmo++;
		loadShotgun.loadShell = null;
		tubeLoaded.AddShell (other.gameObject, loaderShell, false);
	}

	void OnTriggerStay (Collider other) {
		if (other.tag == "loadShell") {
			// With four shells stacked and nothing chambered, an open chamber is still closed,
			// although the check below loads nothing at four.
			if (tubeLoaded.shells.Count == 4 && tubeLoaded.chamberedRound == null && pump.chamberOpen) {
				pump.SlideForwardForReload ();
				return;
			}
			if (tubeLoaded.shells.Count < 4) {
				if (pump.chamberOpen) {
					pump.SlideForwardForReload ();
					return;
				}
				loadShotgun.forwardHandAnim.SetTrigger("insertShell");
				if (tutorial != null) {
					tutorial.insertShell = true;
				}

				if (!shotgun.autoReload) {
					other.GetComponent<Rigidbody> ().isKinematic = true;
					// Untagging keeps the shell from passing the tag check on later trigger calls;
					// with autoReload the tag stays.
					other.tag = "Untagged";
				}
				LoaderShell loaderShell = other.GetComponent<LoaderShell> ();
				loaderShell.inGun = true;
				shotgun.ammo++;
				shotgun.displayAmmo++;
				loadShotgun.loadShell = null;
				tubeLoaded.AddShell (other.gameObject, loaderShell, false);
			} 
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "loadShell") {
			// Releases the shell from the forward hand unless the touchpad is held or the gun is
			// full.
			if(loadShotgun.contAssign.fControllerReady) {
				var cont = SteamVR_Controller.Input((int)loadShotgun.contAssign.forwardController.index);
				if(!cont.GetPress (Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad) && shotgun.ammo < shotgun.fullAmount) {
					pump.shellInHand = false;
					loadShotgun.holdShell = false;
					loadShotgun.anim.SetFloat ("leftGrab", 0.23f);
				}
			}

			// The tube takes shells only while fewer than 4 are stacked.
			if (tubeLoaded.shells.Count < 4) {
				if (pump.chamberOpen) {
					pump.SlideForwardForReload ();
					return;
				}
				loadShotgun.forwardHandAnim.SetTrigger("insertShell");
				if (tutorial != null) {
					tutorial.insertShell = true;
				}

				if (!shotgun.autoReload) {
					other.GetComponent<Rigidbody> ().isKinematic = true;
					other.tag = "Untagged";
				}
				LoaderShell loaderShell = other.GetComponent<LoaderShell> ();
				loaderShell.inGun = true;
				shotgun.ammo++;
				shotgun.displayAmmo++;
				// The integer Random.Range returns 0 or 1, so only the first two load clips are
				// ever played.
				int randNum = Random.Range (0, 2);
				gunAudio.clip = loadClip [randNum];
				gunAudio.Play ();
				loadShotgun.loadShell = null;
				tubeLoaded.AddShell (other.gameObject, loaderShell, false);
			} 
		}
	}
}
