/*
 * Deactivates its GameObject a set number of seconds after each enable.
 */
using System.Collections;
using UnityEngine;

public class DisableDelay : MonoBehaviour {
    public float secondsUntilDisable = 1f;

    void OnEnable() {
		// Each enable starts a fresh countdown; deactivation stops the object's coroutines, so a
		// re-enable restarts from zero.
		StartCoroutine(CoDelayedDisable());
	}

    IEnumerator CoDelayedDisable () {
        yield return new WaitForSeconds(secondsUntilDisable);
        gameObject.SetActive(false);
    }
}
