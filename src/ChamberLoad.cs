/*
 * Loads a shell dropped into the chamber trigger: freezes it, updates the shotgun's ammo state,
 * plays a load clip, hands the shell to the tube and disables this trigger.
 */
using UnityEngine;

public class ChamberLoad : MonoBehaviour {

	public Shotgun shotgun;
	public AudioSource gunAudio;
	public Pump pump;
	public bool chamberEmpty;
	public TubeLoadedShells tubeLoaded;
	public LoadShotgun loadShotgun;
	public AudioClip[] loadClip;
	public ShotgunTutorial tutorial;

	void OnTriggerEnter (Collider other){
		if(other.tag == "loadShell"){
			// Only an empty gun takes the shell; otherwise the shell is released to physics so it
			// falls away.
			if(shotgun.ammo == 0){
				shotgun.disableChamberRound = true;

				if (tutorial != null) {
					tutorial.insertShell = true;
				}

				other.GetComponent<Rigidbody>().isKinematic = true;
				LoaderShell shell = other.gameObject.GetComponent<LoaderShell>();
				shell.inGun = true;
				shotgun.ejectable = false;
				shotgun.fullAmount=5;
				shotgun.displayAmmo += 1;
				shotgun.ammo +=1;
				chamberEmpty = false;
				shotgun.chamberable = false;
				// Disabling this object turns the trigger off after one shell loads.
				this.gameObject.SetActive(false);
				int rand = Random.Range(0,2);
				gunAudio.clip = loadClip[rand];
				gunAudio.Play();
				loadShotgun.loadShell = null;
				tubeLoaded.AddShell(other.gameObject, shell, true);
				other.tag = "Untagged"; //Untag so we don't get random other colliders.
			}else{
				//If Chamber Blocked then push ejected shell away someway.
				other.attachedRigidbody.useGravity = true;
				other.attachedRigidbody.isKinematic = false;
			}
		}
	}
}
