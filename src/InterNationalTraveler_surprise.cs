/*
 * Keeps this object active only when the manager's seenBeyond flag is set.
 */
using UnityEngine;

public class InterNationalTraveler_surprise : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (DuckSeasonManager.instance.seenBeyond) {
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}
}
