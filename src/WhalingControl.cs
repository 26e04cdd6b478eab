using UnityEngine;

/// <summary>
/// The whaling cartridge's channel; its seagulls report their deaths here for the sound.
/// </summary>
public class WhalingControl : TelevisionChannel
{
    public AudioClip seagullDeathClip;

    public void SeagullDeathSound()
    {
        PlayAudioOneShot(seagullDeathClip);
    }
}
