/*
 * Fires a one-time sighting event when this actor has stayed in focus for timeTilTriggerCue
 * seconds. Gaining focus restarts a countdown coroutine and losing focus stops it. When it
 * completes, OnTrigger tells duckLogic once, guarded by hasSawTheDog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogActorGameWorld : Actor {
    Coroutine triggerCounterCoroutine;
    public Duck duckLogic;

    public bool hasSawTheDog = false;

    [Header("Dog Sight Options")]
    public float timeTilTriggerCue = 1f;

    public override void OnInFocus() {
        base.OnInFocus ();

        // Stopping any previous countdown keeps at most one timer running if focus is regained
        // quickly.
        if (triggerCounterCoroutine != null) {
            StopCoroutine(triggerCounterCoroutine);
        }

        triggerCounterCoroutine = StartCoroutine(CoTriggerCounter());
    }

    public override void OnOutFocus() {
        base.OnOutFocus ();
        if (triggerCounterCoroutine != null) {
            StopCoroutine(triggerCounterCoroutine);
        }

    }

	private IEnumerator CoTriggerCounter () {
        yield return new WaitForSeconds(timeTilTriggerCue);
        OnTrigger();
    }

    void OnTrigger() {
        // hasSawTheDog latches, so later focus periods never call SawTheDog again.
        if (hasSawTheDog == false) {
            hasSawTheDog = true;
            duckLogic.SawTheDog();

            print("You saw the dog! Go save your mom!");
        }

    }


}
