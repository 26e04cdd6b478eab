using UnityEngine;

/// <summary>
/// Trigger volume that reports to LoadShotgun whether a hand can grab a shell, and flags shells
/// that fall out of it.
/// </summary>
public class GrabAShell : MonoBehaviour
{
	public LoadShotgun loadShotgun;
	public bool grab = false;


	void OnTriggerExit(Collider other)
	{
		if (other.tag == "lHand" || other.tag =="rHand") {
			loadShotgun.grabbableShell = false;
		}
		// GetComponent on an Untagged collider that is not a shell returns null, and such
		// colliders are skipped.
		if (other.tag == "Untagged" || other.tag == "loadShell") {
			LoaderShell shell = other.GetComponent<LoaderShell>();
			if (shell != null && !shell.inGun) {
				shell.OnGround = true;
				// startTime marks when the shell left the volume, timing its stay on the ground.
				shell.startTime = Time.time;
			}
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "lHand" || other.tag == "rHand")
		{
			// A hand that already holds something does not make a shell grabbable.
			if (!loadShotgun.currInHand) {
				loadShotgun.grabbableShell = true;
			}
		}
	}
}
