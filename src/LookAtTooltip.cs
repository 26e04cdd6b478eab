/*
 * Shows the tooltip on this object once focus has accumulated timeTillTooltip seconds and hides it
 * after lookAtTime drains back to zero, both coroutines sharing lookAtTime so interrupted
 * transitions continue from where they stopped.
 */
using System.Collections;
using UnityEngine;

public class LookAtTooltip : Actor {
	// PUBLIC
	[Header("Tooltip Options")]
	public float timeTillTooltip = 2.0f;

	// PRIVATE
	float lookAtTime;
	UITooltipGameWorld myUITooltip;

	protected override void Awake() {
		base.Awake(); 
		myUITooltip =  GetComponent<UITooltipGameWorld> ();
	}

	void Start()
	{
		myUITooltip.Show(false);
	}

	public override void OnInFocus() {
		base.OnInFocus();
		StopAllCoroutines ();
		StartCoroutine (CoDelayedShowTooltip ());
	}

	public override void OnOutFocus(){
		base.OnOutFocus();
		StopAllCoroutines ();
		StartCoroutine (CoDelayedHideTooltip ());
	}

	IEnumerator CoDelayedShowTooltip() {
		while (lookAtTime < timeTillTooltip) {
			lookAtTime += Time.deltaTime;
			yield return null;
		}

		// Clamping removes the last frame's overshoot, so a full hide takes exactly
		// timeTillTooltip.
		lookAtTime = timeTillTooltip;
		myUITooltip.Show (true);

	}

	IEnumerator CoDelayedHideTooltip() {
		
		while (lookAtTime > 0) {
			lookAtTime -= Time.deltaTime;
			yield return null;
		}

		lookAtTime = 0;
		myUITooltip.Show (false);
	}

	
}
