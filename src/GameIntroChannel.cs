using UnityEngine;
using DaldeVan.GlobalGameResources;

/// <summary>
/// Behavior for the game intro channel.
/// </summary> 
public class GameIntroChannel : TelevisionChannel
{
    Animator myAnimator;

    public AudioClip alsaRiaIntroAudioClip;

	public GameIntroChannel ()
	{
        
	}
    
    protected override void Awake()
    {
        base.Awake();
        myAnimator = GetComponent<Animator>();
    }

    public override void OnTurnedOn()
    {
        myAnimator.SetTrigger("StartUp");
        isPlaying = true;
    }

    public override void OnTurnedOff()
    {
        // Stops any jingle still sounding, so it does not carry on after switch-off.
        StopAudio();
        myAnimator.SetTrigger("Stop");
        isPlaying = false;
    }

    /// <summary>
    /// Plays alsaria jingle when intro animation transitions to AlsaRia logo part
    /// </summary>
    public void PlayAlsariaJingle()
    {
        PlayAudioOneShot(alsaRiaIntroAudioClip);
    }

    /// <summary>
    /// Clears the playing flag only; unlike OnTurnedOff, it leaves the audio and animator
    /// untouched.
    /// </summary>
    public void OnIntroComplete()
    {
        isPlaying = false;
    }
}
