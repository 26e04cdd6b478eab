/*
 * Audio actor that, after staying in focus for timeTilTriggerCue seconds, reports its
 * subjectiveCue to DogFightDirector. Focus gain restarts the countdown and focus loss stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DogFightAudioActor : AudioActor {
    Coroutine triggerCounterCoroutine;
    public DogFightDirector.SubjectiveCues subjectiveCue;

    [Header("Dog Fight Options")]
    public float timeTilTriggerCue = 1f;

    public override void OnInFocus() {
        base.OnInFocus ();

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
        // The reported time is the configured delay, not a measured duration.
        OnTrigger(timeTilTriggerCue);
	}

    void OnTrigger(float timeTriggered) {
        // With no director in the scene the trigger is dropped silently.
        if (DogFightDirector.instance != null) {
            DogFightDirector.instance.Trigger(subjectiveCue, timeTriggered);
        }
    }


}
