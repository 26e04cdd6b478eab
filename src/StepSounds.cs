/*
 * Plays the left or right footstep clip on the object's AudioSource, swapping the clip on each
 * call, so a new step restarts the source.
 */
using UnityEngine;

public class StepSounds : MonoBehaviour
{

	AudioSource StippyStepsAudio;
	public AudioClip LeftStepSound;
	public AudioClip RightStepSound;


	// Use this for initialization
	void Start()
	{
		StippyStepsAudio = GetComponent<AudioSource>();
		StippyStepsAudio.loop = false;
		StippyStepsAudio.playOnAwake = false;

	}

	public void LeftFoot()
	{
		StippyStepsAudio.clip = LeftStepSound;
		StippyStepsAudio.Play();
	}

	public void RightFoot()
	{
		StippyStepsAudio.clip = RightStepSound;
		StippyStepsAudio.Play();
	}
}
