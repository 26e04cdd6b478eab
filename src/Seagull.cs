/*
 * Flies the seagull along its local Y axis at a random speed. It snaps back to its start position
 * after resetTime seconds, or two seconds after SeagullDeath. Reset is the shared path: it
 * restores the position, restarts the timer and rerolls both speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Seagull : MonoBehaviour {

	public Animator anim;
	public Vector2 startPos;
	public float speed = 1;
	public float minSpeed;
	public float maxSpeed;
	public float lifeTime;
	public float startTime;
	public float resetTime;
	public WhalingControl wControl;
	
	void Start () {
		startPos = transform.localPosition;
		anim = GetComponent<Animator> ();
		RandomSpeeds ();
	}

	void RandomSpeeds () {
		float randomSpeed = Random.Range (minSpeed,  maxSpeed);
		speed = randomSpeed;
		float randomAnimSpeed = Random.Range (0.9f,  1.1f);
		anim.speed = randomAnimSpeed;
	}
		
	void Update () {
		transform.Translate (0, speed * Time.deltaTime, 0);

		lifeTime = Time.time - startTime;
		if (lifeTime > resetTime) {
			Reset ();
		}
	}

	public void SeagullDeath () {
		wControl.SeagullDeathSound ();
		anim.SetTrigger ("hit");
		// Zero speed holds the bird still while the hit animation plays, until WaitForReset
		// restarts it.
		speed = 0;
		StartCoroutine (WaitForReset ());
	}

	IEnumerator WaitForReset () {
		yield return new WaitForSeconds (2);
		Reset ();
	}

	public void Reset () {
		transform.localPosition = startPos;
		startTime = Time.time;
		RandomSpeeds ();
	}
}
