/*
 * Plays a random clip when the rigidbody's squared speed drops by more than SoundThreshold from
 * one physics step to the next, as on an impact.
 */
using UnityEngine;

public class VelocitySound : MonoBehaviour
{
	public float SoundThreshold;

	public AudioClip[] SoundToMake;

	private Rigidbody myRigidbody;

	public AudioSource myAudioSource;

	private float VelChange;

	private void Start()
	{
		myRigidbody = GetComponent<Rigidbody>();
		if (myAudioSource == null)
		{
			myAudioSource = GetComponent<AudioSource>();
		}
	}

	public void PlayRandClip()
	{
		myAudioSource.clip = SoundToMake[UnityEngine.Random.Range(0, SoundToMake.Length)];
		myAudioSource.enabled = true;
		myAudioSource.Play();
	}

	private void FixedUpdate()
	{
		// Squared speeds are compared: a drop from 25 to 4 counts as 21.
		if (VelChange - myRigidbody.velocity.sqrMagnitude > SoundThreshold && myAudioSource != null)
		{
			myAudioSource.enabled = true;
			myAudioSource.clip = SoundToMake[UnityEngine.Random.Range(0, SoundToMake.Length)];
			// Volume is 0.4 times squared speed, so it reaches full at about 1.58 units per
			// second.
			myAudioSource.volume = Mathf.Clamp01(0.4f * myRigidbody.velocity.sqrMagnitude);
			myAudioSource.Play();
		}
		// Stored every step so the next step measures its drop from this one.
		VelChange = myRigidbody.velocity.sqrMagnitude;
	}
}
