/*
 * Plays a randomly picked clip on the matching audio source when a gun action calls in. Firing
 * also plays a reverb tail that grows with rapid fire, because currReverb counts recent shots and
 * coroutines count it back down.
 */
using UnityEngine;
using System.Collections;

public class AudioControl : MonoBehaviour {
	public AudioSource gunTipAudio;
	public AudioSource pumpAudio;
	public AudioSource rackAudio;
	public AudioSource shellAudio;
	public AudioSource summonAudio;
	public AudioSource reverbAudio;

	public AudioClip[] shellClips = new AudioClip[3];
	public AudioClip[] gripClips = new AudioClip[3];
	public AudioClip[] letGoClips = new AudioClip[3];
	public AudioClip[] rackBackClips = new AudioClip[3];
	public AudioClip[] rackForwardClips = new AudioClip[3];
	public AudioClip[] shotClips = new AudioClip[3];
	public AudioClip[] reverbSClips = new AudioClip[2];
	public AudioClip[] reverbMClips = new AudioClip[2];
	public AudioClip[] reverbLClips = new AudioClip[2];
	public AudioClip[] summonClips = new AudioClip[4];
	public AudioClip dryFireClip;
	public int currReverb;
	public AudioClip goldenizeClip;
	public AudioClip[] jumpClips;

	public void PlayGoldenizeSound()
	{
		summonAudio.clip = goldenizeClip;
		summonAudio.Play();
	}

	public void JumpSound()
	{
		// Integer Random.Range excludes the upper bound, so only jumpClips[0] or [1] play.
		int rand = Random.Range(0, 2);
		summonAudio.clip = jumpClips[rand];
		summonAudio.Play();
	}

	public void PlayGrabShellAudio()
	{
		int rand = Random.Range(0, 4);
		summonAudio.clip = summonClips[rand];
		summonAudio.Play();
	}


	//sounds controlled by Loader Scripts
	public void DryFireSound()
	{
		pumpAudio.clip = dryFireClip;
		pumpAudio.Play();
	}

	public void PumpGripSound()
	{
		// Yields 0 or 1, so only the first two of three grip clips play; the other two-way picks
		// here behave the same.
		int rand = Random.Range(0,2);
		pumpAudio.clip = gripClips[rand];
		pumpAudio.Play();
	}
	
	public void PumpLetGoSound()
	{
		int rand = Random.Range(0,2);
		pumpAudio.clip = letGoClips[rand];
		pumpAudio.Play();
	}

	public void RackBackSound()
	{
		int rand = Random.Range(0,2);
		pumpAudio.clip = rackBackClips[rand];
		pumpAudio.Play();
	}

	public void PlayAddShell()
	{
		int rand = Random.Range(0,2);
		shellAudio.clip = shellClips[rand];
	    shellAudio.Play();
	}

	public void RackForwardSound()
	{
		int rand = Random.Range(0,2);
		rackAudio.clip = rackForwardClips[rand];
		rackAudio.Play();
	}

	public void FireAudio(bool reverbDir){
		int rand = Random.Range(0,2);
		//PLAY SHOT
		gunTipAudio.clip = shotClips[rand];
		gunTipAudio.Play();

		//HELP WITH REVERB
		if (reverbDir)
		{
			// Always 0, so element 0 of the chosen reverb array plays.
			int rand2 = Random.Range(0,1);
			// Counts outside 0 to 2 restart at the small reverb; late decrements can push the
			// count below zero.
			if(currReverb < 0){
				currReverb = 0;
			}
			if(currReverb > 2){
				currReverb = 0;
			}
			if(currReverb==0){
				reverbAudio.clip = reverbSClips[rand2];
			}
			if(currReverb==1){
				reverbAudio.clip = reverbMClips[rand2];
			}
			if(currReverb==2){
				reverbAudio.clip = reverbLClips[rand2];
			}
			reverbAudio.Play();
			// Example: three quick shots play S, M, L and raise the count to 1, 2, 3; the first
			// two decrement after 2 s, the third after 4 s, and a fourth shot seeing 3 restarts at
			// S.
			currReverb += 1;
			if (currReverb < 2) {
				StartCoroutine(WaitForReverb());
			}else{
				StartCoroutine(WaitLongerForReverb());
			}
		}
	}

	IEnumerator WaitForReverb()
	{
		yield return new WaitForSeconds (2);
		currReverb -= 1;
	}

	IEnumerator WaitLongerForReverb()
	{
		yield return new WaitForSeconds (4);
		currReverb -= 1;
	}

}
