using UnityEngine;

public class PlayAudio : MonoBehaviour {
	public AudioSource myAudioSource;
	public float DelayTime;
	// Use this for initialization
	void Start () {
		// Playback is scheduled once, at Start. DelayTime is in seconds.
		myAudioSource.PlayDelayed(DelayTime);
	}
}
