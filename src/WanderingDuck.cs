/*
 * When MakeQuackAudio is called, plays a randomly chosen quack clip on this object's AudioSource.
 */
using UnityEngine;

public class WanderingDuck : MonoBehaviour
{
	private AudioSource audio;

	public AudioClip[] quackClips;

	public void Start()
	{
		audio = GetComponent<AudioSource>();
	}

	public void MakeQuackAudio()
	{
		int clipIndex = UnityEngine.Random.Range(0, quackClips.Length);
		audio.clip = quackClips[clipIndex];
		audio.Play();
	}
}
