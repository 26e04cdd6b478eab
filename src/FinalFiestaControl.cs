using UnityEngine;

/// <summary>
/// The Final Fiesta channel; the walk animation starts its music through PlayMusic, and the music
/// stops when the channel is turned off.
/// </summary>
public class FinalFiestaControl : TelevisionChannel
{
    public AudioClip musicClip;

    public void PlayMusic()
    {
        PlayAudioLoop(musicClip);
    }

    public override void OnTurnedOff()
    {
        base.OnTurnedOff();
        StopAudio();
    }
}
