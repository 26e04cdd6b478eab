/*
 * A grabbable toy recorder built on Unity's Microphone API. When there is no microphone,
 * CheckForMic plays a random default clip. Otherwise its first call asks the player controller to
 * start its yak bak loop, and later calls replay the last recording. CoMicRecord records up to
 * three seconds from the default device into mainAudioSource, plays confirm cues on
 * otherAudioSource at start and end, and then replays the recording at full listener volume.
 */
using UnityEngine;
using System.Collections;
using Valve.VR;


public class YakBakGrabbable : HandGrabbable
{
    [Header("Yak Bak Grabbable Options")]
    public AudioSource mainAudioSource;
    public AudioSource otherAudioSource;
    public AudioSource recordedSource;
    public AudioClip confirmRecordClip;
    public AudioClip confirmPlaybackClip;
    public AudioClip[] defaultPlaybackClips;
    ButtonInput recordButtonState;
    ButtonInput playbackButtonState;
    ButtonInput touchButtonState;
    LR_PlayerControl playerControl;

    public bool hasAClip;
    enum ButtonInput
    {
        DEPRESSED,
        PRESSED
    }

    bool isReady;


    /// <summary>
    /// Elapsed seconds as of the last recorded frame; CoMicPlayback uses it as the playback length.
    /// </summary>
    float totalRecordTime;
    protected override void OnGrab(bool isSilent = false)
    {
        base.OnGrab(false);
        isReady = true;
    }

    protected override void OnDrop()
    {
        isReady = false;
        base.OnDrop();
    }

     void Start()
    {
        playerControl = FindObjectOfType<LR_PlayerControl>();
    }

    void StartPlayback()
    {
        StartCoroutine(CoMicPlayback());
    }

    void StopPlayback()
    {
        mainAudioSource.Stop();
    }

    void StartRecording()
    {
        StartCoroutine(CoMicRecord());
    }

    void StopRecording()
    {
        Microphone.End(null);
    }

    IEnumerator CoMicPlayback()
    {
        float totalTime = 0;

        float time = 0;
        mainAudioSource.pitch = 1f;
        mainAudioSource.loop = false;
        mainAudioSource.Play();
        OnStartPlayback();

        // With no clip, totalTime stays 0, so after a 0.2 s pause the loop is skipped and the end
        // cue plays.
        if (mainAudioSource.clip != null)
        {
            totalTime = totalRecordTime;
        }
        else {
            yield return new WaitForSeconds(0.2f);
        }

        // Stops at the recorded length or when the source finishes, whichever comes first.
        while (time < totalTime && mainAudioSource.isPlaying)
        {
            time += Time.deltaTime;
            yield return null;
        }
        OnEndPlayback();

    }

    void Update()
    {
        // Pressing T replays the main source's current clip, outside any controller input.
        if(Input.GetKeyDown(KeyCode.T))
        {
            mainAudioSource.Play();
        }
    }

    public void CheckForMic()
    {
        if(Microphone.devices.Length == 0)
        {

            // Integer Random.Range excludes 6, giving indices 0 to 5, so defaultPlaybackClips
            // needs at least six clips.
            int n = Random.Range(0,6);
            print("No mic play default clip");
            otherAudioSource.Stop();
            otherAudioSource.clip = defaultPlaybackClips[n];
            otherAudioSource.Play();


        }
        else
        {
            print("YakBack has a clip?" + hasAClip);
            // hasAClip is set before any recording exists; every later call replays
            // mainAudioSource's clip.
            if (!hasAClip)
            {
                hasAClip = true;
                playerControl.StartYakBakLoop();
            }
            else
            {
                print("play the recorded clip!");
                PlayRecordedClip();
            }

        }
    }

    public void StartYakBakRecord() {
        StartCoroutine(CoMicRecord());
        }

    IEnumerator CoMicRecord() {
        float totalTime = 3;


        float time = 0;
        mainAudioSource.pitch = 1f;


        int minFreq = 0;
        int maxFreq = 0;
        // When GetDeviceCaps reports 0 and 0, the device accepts any rate and 44100 Hz is used;
        // otherwise the device's highest rate is used.
        Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);
        if (minFreq == 0 && maxFreq == 0)
        {
            maxFreq = 44100;
        }

        // A non-looping three-second buffer stops recording once it is full, which ends the wait
        // loop through IsRecording.
        mainAudioSource.clip = Microphone.Start(null, false, 3, maxFreq);
        mainAudioSource.loop = false;
        OnStartRecording();
        //Wait for 3 seconds to record
        while (time < totalTime && Microphone.IsRecording(null))
        {
            // Stored before this frame's delta is added, so it trails the true elapsed time by one
            // frame.
            totalRecordTime = time;
            time += Time.deltaTime;
            yield return null;
        }
        OnEndRecording();
        float tempVol = AudioListener.volume;
        Debug.Log(tempVol + "volume");
        // Playback is forced to full listener volume; the earlier volume is kept in tempVol and
        // put back when playback ends.
        AudioListener.volume = 1;
        mainAudioSource.Play();
        while (mainAudioSource.isPlaying)
        {
            yield return null;
        }
        AudioListener.volume = tempVol;
     

    }

    void OnStartRecording()
    {
        Debug.Log("Start Recording");
        otherAudioSource.Stop();
        otherAudioSource.clip = confirmRecordClip;
        otherAudioSource.Play();

    }

    void OnEndRecording()
    {
        Debug.Log("Stop Recording");
        otherAudioSource.Stop();
        otherAudioSource.clip = confirmPlaybackClip;
        otherAudioSource.Play();
        
    }

    public void OnStartPlayback()
    {
        Debug.Log("Start Playback");
        otherAudioSource.Stop();
        // Playback start reuses the record confirm clip, and OnEndPlayback reuses the playback
        // confirm clip.
        otherAudioSource.clip = confirmRecordClip;
        otherAudioSource.Play();
    }

    public void PlayRecordedClip()
    {   
        mainAudioSource.loop = false;
        Debug.Log("Play recorded clip");
        mainAudioSource.Play();
    }

    void OnEndPlayback()
    {
        Debug.Log("Stop Playback");
        otherAudioSource.Stop();
        otherAudioSource.clip = confirmPlaybackClip;
        otherAudioSource.Play();

    }
}
