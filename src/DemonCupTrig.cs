/*
 * Keeps the demon cup near the position it had at start, putting it back when it leaves this
 * trigger or drifts too far.
 */
using UnityEngine;
using System.Collections;

public class DemonCupTrig : MonoBehaviour {

	public GameObject demonCup;
	private Vector3 ogPos;

	// Use this for initialization
	void Start () {
	
		ogPos = demonCup.transform.position;
		StartCoroutine (CoCheckDistance());
	}
	
	void OnTriggerExit (Collider other) {
		if (other.gameObject==demonCup) {
			other.transform.position = ogPos;
		}
	}

	/// <summary>
	/// Runs once a second by starting itself again after each check, so it runs for as long as this
	/// object runs coroutines.
	/// </summary>
	IEnumerator CoCheckDistance(){
		yield return new WaitForSeconds (1f);
		float dist = Vector3.Distance(demonCup.transform.position, ogPos);
		// A move of more than one unit, for example 1.5 units from the start, snaps the cup back.
		if(dist > 1f){
			demonCup.transform.position = ogPos;
		}
		StartCoroutine (CoCheckDistance());
	}
}
