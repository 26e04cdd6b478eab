/*
 * Recycles a thrown object. Once it has lived longer than recycleTime, it waits 10 more seconds,
 * then deactivates and returns to throwParent as a still, kinematic body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowableObject : MonoBehaviour 
{
	/// <summary>
	/// Read only here, so the thrower must set it on each throw; e.g. startTime 100 with
	/// recycleTime 20 starts the wait at 120 and deactivates near 130.
	/// </summary>
	public float startTime;
	public float lifeTime;
	public float recycleTime = 20;

	public float speed = 10;

	public Transform throwParent;
    public Transform dogHand;

	public Rigidbody body;

	public bool waiting;

	public void Start()
	{
		if(body == null)
		{
			body = GetComponent<Rigidbody> ();
		}
	}

	public void WaitToReset()
	{
		// waiting keeps Update from starting a second coroutine on every frame of the 10 second
		// wait.
		if (!waiting)
		{
			StartCoroutine (CoReset ());
		}
	}

	IEnumerator CoReset()
	{
		waiting = true;
		yield return new WaitForSeconds (10);
		waiting = false;
		gameObject.SetActive (false);
		gameObject.transform.parent = throwParent;
		transform.localPosition = Vector3.zero;
		body.isKinematic = true;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.useGravity = false;
	}

	void Update () 
	{
		lifeTime = Time.time - startTime;

		if (lifeTime > recycleTime)
		{
			WaitToReset ();
		}
	}
}
