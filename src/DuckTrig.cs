/*
 * Counts a miss when a live duck hits this wall, plays a sound and lets the duck run its own hit
 * response.
 */
using UnityEngine;

public class DuckTrig : MonoBehaviour {
	AudioSource audio;
	MasterGameModeControl masterGameModeControl;

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();
		masterGameModeControl = FindObjectOfType<MasterGameModeControl> ();
	}

	void OnCollisionEnter(Collision other){
		ForwardDuckSanity currentDuck = other.gameObject.GetComponent<ForwardDuckSanity> ();
		// A duck is marked dead right away, so a later collision with the same duck is not counted
		// again.
		if (currentDuck != null && currentDuck.dead == false) {
			currentDuck.dead = true;
			currentDuck.contrail.enabled = false;
			currentDuck.HitTheWall ();
			masterGameModeControl.AddMissDuckSanity ();
			audio.Play ();
		}
	}
}
