/*
 * At startup, pauses the screen's movie texture if it is already playing, or otherwise starts it.
 * The movie's soundtrack is routed to the audio source and played unless debugMute is set. If a
 * robot animator is assigned, its action trigger is fired.
 */
using UnityEngine;

public class TelevisionIsolatedPlay : MonoBehaviour
{
    public GameObject tvScreen;
    public AudioSource audioPlayer;
    public Animator robotBody;

    public bool debugMute;
    void Start()
    {
        // video playback
        Renderer r = tvScreen.GetComponent<Renderer>();
        MovieTexture m = (MovieTexture)r.material.mainTexture;

        // audio			
        audioPlayer.clip = m.audioClip;


        if (m.isPlaying)
        {
            m.Pause();
        }
        else
        {
            m.Play();
            if (!debugMute)
            {
                audioPlayer.Play();
            }

        }

        if (robotBody != null)
        {
            robotBody.SetTrigger("TriggerAction");
        }

    }

    void Update()
    {

    }
}
