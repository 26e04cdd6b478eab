/*
 * Keeps a shell tagged "loadShell" still while it is inside this trigger and reports it to
 * loadShotgun by setting shellStopped and currInHand. Leaving the trigger clears
 * loadShotgun.loadShell and currInHand again.
 */
using UnityEngine;

public class ParentShell : MonoBehaviour {
	public LoadShotgun loadShotgun;
	public AudioSource currAudio;

	public GameObject shell;
	public Rigidbody rb;


	/// <summary>
	/// Runs on every physics step the shell overlaps, so its velocity and spin are zeroed each step
	/// and it stays pinned in place.
	/// </summary>
	void OnTriggerStay(Collider other){
		if (other.tag == "loadShell") {
			shell = other.gameObject;
			loadShotgun.shellStopped = true;
			loadShotgun.currInHand = true;
			rb = shell.GetComponent<Rigidbody> ();
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
	}
	void OnTriggerEnter(Collider other){
		if (other.tag == "loadShell") {
			shell = other.gameObject;
			loadShotgun.shellStopped = true;
			loadShotgun.currInHand = true;
			rb = shell.GetComponent<Rigidbody> ();
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			if (other.gameObject.GetComponent<LoaderShell> () != null) {
				currAudio = other.gameObject.GetComponent<LoaderShell> ().summonAudio;
				currAudio.Stop ();
			}

            // A leftIndex of -1 means no left controller is tracked, so the pulse is skipped.
            if (VRController.leftIndex != -1)
            {
                SteamVR_Controller.Device device = SteamVR_Controller.Input(VRController.leftIndex);
                device.TriggerHapticPulse(500, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);//haptic pulse
            }
        }
	}

	void OnTriggerExit(Collider other){
		if (other.tag == "loadShell") {
			loadShotgun.loadShell = null;
			loadShotgun.currInHand = false;
		}
	}

}
