using UnityEngine;

/// <summary>
/// One channel of the television. TelevisionChannelManager turns it on and off (isTurnedOn) and
/// calls OnFixedTick every physics step while it is on; the channel stays active while off, so
/// its own scripts read isPlaying to know whether it runs. Sound plays through the channel's
/// AudioSource.
/// </summary>
public class TelevisionChannel : MonoBehaviour
{
    [HideInInspector]
    public bool isTurnedOn;

    [HideInInspector]
    public bool isPlaying;

    AudioSource audioSource;

    protected virtual void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.playOnAwake = false;
        }
    }

    /// <summary>
    /// Called by the manager after the channel is shown. The channel counts as playing from here.
    /// </summary>
    public virtual void OnTurnedOn()
    {
        isPlaying = true;
    }

    /// <summary>
    /// Called by the manager before the channel is hidden. Audio is left to the channel.
    /// </summary>
    public virtual void OnTurnedOff()
    {
        isPlaying = false;
    }

    /// <summary>
    /// Called by the manager once per FixedUpdate while the channel is on.
    /// </summary>
    public virtual void OnFixedTick()
    {
    }

    /// <summary>
    /// Stops the loop and any one-shots still sounding.
    /// </summary>
    protected void StopAudio()
    {
        audioSource.Stop();
    }

    public void PlayAudioOneShot(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Replaces the looping clip; one-shots already playing carry on.
    /// </summary>
    protected void PlayAudioLoop(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.Play();
    }
}
