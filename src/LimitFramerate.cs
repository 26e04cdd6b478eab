/*
 * Drives manual renders of the attached camera from a coroutine, calling Render about
 * TargetFrameRate times per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LimitFramerate : MonoBehaviour {
	private Camera RenderCamera;
	public int TargetFrameRate = 30;

	// Use this for initialization
	void Start ()
	{
		RenderCamera = GetComponent<Camera>();
		StartCoroutine(FramesPerSecCounter());
	}

	IEnumerator FramesPerSecCounter()
	{
		while (gameObject == enabled)
		{
			// At 30, each wait is 1/30, about 0.033 s.
			yield return new WaitForSeconds((float) 1/TargetFrameRate);
			RenderCamera.Render();
			yield return null;
		}
	}
}
