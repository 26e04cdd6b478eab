/*
 * When the actor enters the frame, invokes OnLookAt one frame later through a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using CinemaDirector;

public class LookAtTrigger : Actor {

	public Cutscene Cutscene;

	public UnityEvent OnLookAt;
	
	public override void OnInFrame() {
		StartCoroutine (CoTriggerLookAt ());
	}
	
	IEnumerator CoTriggerLookAt() {
		yield return null;
		OnLookAt.Invoke();
	}
}
