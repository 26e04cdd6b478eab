using UnityEngine;

/// <summary>
/// The tape deck: its VHSInputGrabber (on this object or under it) seats the tapes and reports
/// when one plays. The deck's AudioSource, if it has one, runs while a tape plays.
/// tapeCarryTransform is where the desktop player's hand brings a tape to the slot.
/// </summary>
public class VHSPlayer : MonoBehaviour
{
    public Transform tapeCarryTransform;

    VHSInputGrabber tapeInput;
    AudioSource deckAudio;

    void Awake()
    {
        tapeInput = GetComponentInChildren<VHSInputGrabber>(true);
        deckAudio = GetComponent<AudioSource>();
    }

    public void PlayTape()
    {
        if (deckAudio != null)
        {
            deckAudio.Play();
        }
    }

    /// <summary>
    /// Throws out the seated tape, whoever asks. The deck's own eject also calls this; it is
    /// already ejecting by then, so the request it gets back does nothing.
    /// </summary>
    public void EjectTape()
    {
        if (deckAudio != null)
        {
            deckAudio.Stop();
        }
        if (tapeInput != null)
        {
            tapeInput.EjectVHS();
        }
    }
}
