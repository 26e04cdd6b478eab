/*
 * Plays music in three layers whose volumes step with an integer level, plus an ambient source.
 */
using UnityEngine;

public class DuckSeasonMusic : MonoBehaviour
{
	public AudioSource layerOneAudioSource;

	public AudioSource layerTwoAudioSource;

	public AudioSource layerThreeAudioSource;

	public int level;

	private float percentage;

	public AudioSource ambientAudio;

	public float maxVolume = 0.8f;

	private void Start()
	{
		ResetAudio();
	}

	public void TurnOffAllSound()
	{
		layerOneAudioSource.enabled = false;
		layerTwoAudioSource.enabled = false;
		layerThreeAudioSource.enabled = false;
		ambientAudio.enabled = false;
	}

	public void TurnOffAllMusic()
	{
		layerOneAudioSource.enabled = false;
		layerTwoAudioSource.enabled = false;
		layerThreeAudioSource.enabled = false;
	}

	public void ResetAudio()
	{
		percentage = 0f;
		// This zeroes the volumes but keeps level, so the next ChangeAudio steps from the old
		// level.
		layerOneAudioSource.volume = 0f;
		layerTwoAudioSource.volume = 0f;
		layerThreeAudioSource.volume = 0f;
	}

	public void ChangeAudio(bool up)
	{
		if (up)
		{
			level++;
		}
		else
		{
			level--;
		}
		// Example: at level 1, an up call gives 2, which puts layers one and two at maxVolume
		// (0.8) and layer three at 0. Levels outside 1 to 3 leave the volumes as they were.
		if (level == 1)
		{
			layerOneAudioSource.volume = maxVolume;
			layerTwoAudioSource.volume = 0f;
			layerThreeAudioSource.volume = 0f;
		}
		if (level == 2)
		{
			layerOneAudioSource.volume = maxVolume;
			layerTwoAudioSource.volume = maxVolume;
			layerThreeAudioSource.volume = 0f;
		}
		if (level == 3)
		{
			layerOneAudioSource.volume = maxVolume;
			layerTwoAudioSource.volume = maxVolume;
			layerThreeAudioSource.volume = maxVolume;
		}
	}
}
