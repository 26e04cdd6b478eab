/*
 * Shows a child tooltip after the actor stays in focus for timeToDisplay seconds and hides it over
 * timeToHide after focus leaves, with delayedFocusPercent shared as progress between the two
 * coroutines; leaving the frame hides it at once and resets progress.
 */
using System.Collections;
using UnityEngine;

public class LightGunTooltip : Actor {
	//basically copied from lookAtTooltip.cs

	// PUBLIC
	public UITooltipGameWorld myUITooltip;

	// PRIVATE
	private float delayedFocusPercent;
	private bool isTooltipActive;

	// DEBUG
    public float timeToDisplay = 1.0f;
	public float timeToHide = 0.5f;

	protected override void Awake() {
		base.Awake();
		myUITooltip = GetComponentInChildren<UITooltipGameWorld>();
	}

	public override void OnInFocus() {
		StopAllCoroutines();
		StartCoroutine(DelayInFocus());
	}

	public override void OnOutFocus(){
		StopAllCoroutines();
		StartCoroutine(DelayOutFocus());
	}

    public override void OnOutFrame(){
		StopAllCoroutines();
        myUITooltip.Show(false);
		delayedFocusPercent = 0f;
    }

	IEnumerator DelayInFocus() {
		// Resuming from the current percent: at 0.5 with timeToDisplay 1, time starts at 0.5, so
		// 0.5 s remain.
		float time = timeToDisplay * delayedFocusPercent;
		while(delayedFocusPercent < 1f){
			time += Time.deltaTime;
			delayedFocusPercent = time / timeToDisplay;
			yield return null;
		}
		myUITooltip.Show(true);
	}

	IEnumerator DelayOutFocus() {
		float time =  timeToHide * delayedFocusPercent;
		while(delayedFocusPercent > 0f){
			time -= Time.deltaTime;
			delayedFocusPercent = time / timeToHide;
			yield return null;
		}
		myUITooltip.Show(false);
	}
}
