/*
 * Keeps the camera at FollowObject's position each frame and copies its rotation until isRecording
 * is set. A coroutine waits for recording, re-enables the camera, then repeatedly lerps the field
 * of view toward a random whole value from 10 to 29 while turning toward LookAtObject, pausing
 * five seconds between passes; Update applies CameraFov every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LookAtSmooth : MonoBehaviour {

	public Transform LookAtObject;
	public Transform FollowObject;
	Camera LookAtCamera;
	[RangeAttribute(10f, 60f)] public float CameraFov = 40f;
	public float LerpSpeed;
	/// <summary>
	/// Various private internal variables here are to support cycling the camera rotation and whatnot for recording, and to 'reset' it.
	/// </summary>
	[HideInInspector]
	public bool isRecording = false;
	float orgLerpSpeed;
	Vector3 OrgPos;
	Quaternion OrgRot;
	LimitFramerate renderframes;

	// Use this for initialization
	void Start () 
	{
		LookAtCamera = gameObject.GetComponent<Camera>();
		OrgPos = transform.localPosition;
		OrgRot = transform.rotation;
		StartCoroutine(CameraLooping());
		orgLerpSpeed = LerpSpeed;
		// LerpSpeed is zeroed until recording starts, then restored from orgLerpSpeed at each
		// pass.
		LerpSpeed = 0;
		renderframes = GetComponent<LimitFramerate>();
	}

	// Update is called once per frame
	void Update () 
	{
		transform.position = FollowObject.transform.position;
		LookAtCamera.fieldOfView = CameraFov;

		if (!isRecording)
		{
			transform.rotation = FollowObject.rotation;
		}
	}

	public void TurnOffCamera()
	{
		LookAtCamera.enabled = false;
	}
	IEnumerator CameraLooping()
	{
		while (!isRecording)
			yield return null;

		LookAtCamera.enabled = true;
		while (isRecording)
		{
			LerpSpeed = orgLerpSpeed;
			float i = 0.0f;
			float start = CameraFov;
			float end = Random.Range(10, 30);
			while (i <= 1.0F)
			{
				// At 0.5 per second, each field-of-view sweep lasts about two seconds.
				i += 0.5f * Time.deltaTime;
				CameraFov = Mathf.Lerp(start, end, i);
				var ltrot = Quaternion.LookRotation(LookAtObject.position - transform.position, Vector3.up);
				transform.rotation = Quaternion.Lerp(transform.rotation, ltrot, LerpSpeed);
				yield return new WaitForSeconds(0.5f * Time.deltaTime);
			}
			yield return new WaitForSeconds(5);
			yield return null;
		}
		yield return null;
		yield return null;
	}
}
