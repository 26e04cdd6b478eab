/*
 * A grabbable phone receiver that plays a scripted emergency call. Grabbing it before it has
 * dialed starts CheckDistance, which waits until the receiver is within activeDistance of the head
 * and then runs CallAudio. That coroutine plays the answer clip, waits on the hasTalked flag, then
 * picks a confirm or repeat clip from CurrentState and sets the shared manager's isCopsCalled
 * flag. TakeHome stops all of this and clears the dial flag, so the next grab starts over.
 * StartConversation plays a shorter fixed sequence without waiting for speech.
 */
using UnityEngine;
using System.Collections;
using Valve.VR;
using UnityEngine.Audio;

public class PhoneRecevierGrabbable : HandGrabbable {

    [Header("Phone Recevier Options")]
    [Space(10)]
    public AudioSource speakerAudioSource;
    public float audioThreshold;
    public Transform headtrack;
    [Space(10)]
    [Header("911 Audio Clips")]
    public AudioClip AnswerAudioClip;
    public AudioClip ConfirmAudioClip;
    public AudioClip SilentConfirmAudioClip;
    public AudioClip AreYouThereAudioClip;
    public AudioClip TheyreComingClip;
    public AudioClip DialToneClip;
    public AudioSource mic;

    enum PhoneState {
        None,
        CalledCops,
        CalledAgain
    };
    bool diled;
    [Space(10)]
    public float activeDistance = 0.6f;

    PhoneState CurrentState;
    public bool hasTalked;
    float loudness;
	// Use this for initialization
	void Start () {

        // A call already made, according to the shared manager, starts this phone in CalledCops,
        // so its next call becomes CalledAgain and plays TheyreComingClip.
        if (DuckSeasonManager.instance.isCopsCalled) {
            CurrentState = PhoneState.CalledCops;
            print("Called the cops already!");
        }
        if (headtrack == null) {
            // Falls back to the first ValveCamera found in the scene as the head position
            // reference.
            headtrack = FindObjectOfType<ValveCamera>().transform;
        }
        // With hasTalked true, CallAudio's waits for speech pass at once and CoListenToMic exits
        // immediately.
        hasTalked = true;

        
        RopeSystem.Regenerate(false);
    }

    protected override void OnDrop() {
        base.OnDrop();
    }

    /// <summary>
    /// isSilent is ignored, so the base grab always runs non-silent; once a call has been dialed,
    /// grabbing again does not restart the distance check.
    /// </summary>
    protected override void OnGrab(bool isSilent = false) {
        base.OnGrab(false);
        if (!diled) {
            StartCoroutine(CheckDistance());
        }
    }

    /// <summary>
    /// Returning the receiver stops every coroutine on this component, silences the speaker and
    /// allows a new call on the next grab.
    /// </summary>
    protected override void TakeHome() {
        base.TakeHome();
        StopAllCoroutines();
        speakerAudioSource.Stop();
        diled = false;
    }

    IEnumerator CheckDistance() {
        // Starting at 20 makes the loop run at least once for the default 0.6 threshold; the
        // distance is then measured every frame.
        float distance = 20;
        while (distance >= activeDistance) {
            distance = Vector3.Distance(transform.position, headtrack.position);
            yield return null;
        }
        StartCoroutine(CallAudio());
    }

    public void StartConversation() {
        StartCoroutine(CoNewCallAudio());
    }

    /// <summary>
    /// Answer clip, a six-second pause, then the confirm clip with isCopsCalled set, then a looping
    /// dial tone; CurrentState and hasTalked are not checked.
    /// </summary>
    IEnumerator CoNewCallAudio() {
        speakerAudioSource.loop = false;
        speakerAudioSource.clip = AnswerAudioClip;
        speakerAudioSource.Play();
        while (speakerAudioSource.isPlaying) {
            yield return null;
        }
        yield return new WaitForSeconds(6);
        
        speakerAudioSource.clip = ConfirmAudioClip;
        speakerAudioSource.Play();
        print("Cops are coming");
        DuckSeasonManager.instance.isCopsCalled = true;
        while (speakerAudioSource.isPlaying) {
            yield return null;
        }

        speakerAudioSource.clip = DialToneClip;
        speakerAudioSource.loop = true;
        speakerAudioSource.Play();
    }

    IEnumerator CallAudio() {
        // Set first, so grabs during the call do not start another distance check.
        diled = true;
        speakerAudioSource.loop = false;
        speakerAudioSource.clip = AnswerAudioClip;
        speakerAudioSource.Play();
        while (speakerAudioSource.isPlaying) {
            yield return null;
        }
        yield return new WaitForSeconds(6);
        
        float time = 0;
        // The first wait for speech lasts up to one answer-clip length; for example, a 4-second
        // clip gives about 4 seconds.
        while (!hasTalked && time <= speakerAudioSource.clip.length) {
            yield return null;
            time += Time.deltaTime;
        }

        if (!hasTalked) {
            speakerAudioSource.clip = AreYouThereAudioClip;
            speakerAudioSource.Play();
        }

        time = 0;
        // This wait is twice the length of the current clip, which is AreYouThereAudioClip if it
        // was just played and otherwise still the answer clip.
        while (!hasTalked && time <= speakerAudioSource.clip.length * 2) {
            yield return null;
            time += Time.deltaTime;
        }

        if (!hasTalked) {
            speakerAudioSource.clip = AreYouThereAudioClip;
            speakerAudioSource.Play();
            yield return new WaitForSeconds(speakerAudioSource.clip.length+0.2f);
        }
        // A repeat call is promoted here before the branches below, so a phone in CalledCops goes
        // on to TheyreComingClip.
        if(CurrentState == PhoneState.CalledCops) {
            CurrentState = PhoneState.CalledAgain;
        }
        if (CurrentState == PhoneState.None && hasTalked) {
            CurrentState = PhoneState.CalledCops;
            speakerAudioSource.clip = ConfirmAudioClip;
            speakerAudioSource.Play();
            print("Cops are coming");
            DuckSeasonManager.instance.isCopsCalled = true;
            while (speakerAudioSource.isPlaying) {
                yield return null;
            }

            speakerAudioSource.clip = DialToneClip;
            speakerAudioSource.loop = true;
            speakerAudioSource.Play();
        }
        else if (CurrentState == PhoneState.None && !hasTalked) {
            CurrentState = PhoneState.CalledCops;
            speakerAudioSource.clip = SilentConfirmAudioClip;
            speakerAudioSource.Play();
            print("Cops are coming");
            DuckSeasonManager.instance.isCopsCalled = true;
            while (speakerAudioSource.isPlaying) {
                yield return null;
            }

            speakerAudioSource.clip = DialToneClip;
            speakerAudioSource.loop = true;
            speakerAudioSource.Play();
        }
        else if(CurrentState == PhoneState.CalledAgain) {
            speakerAudioSource.clip = TheyreComingClip;
            speakerAudioSource.Play();
        }

        yield break;
    }
    
    /// <summary>
    /// Records the default microphone into a one-second looping 44.1 kHz clip played muted, and
    /// polls its volume each frame until it exceeds audioThreshold, then sets hasTalked.
    /// </summary>
    IEnumerator CoListenToMic() {
        if (hasTalked) {
            yield break;
        }

        mic.clip = Microphone.Start(null, true, 1, 44100);
        mic.loop = true;
        mic.mute = true;

        // Waits until the device has written samples, so GetData has something to read.
        while (!(Microphone.GetPosition(null) > 0)) {
            yield return null;
        }
        mic.Play();
        yield return null;

        float loudness = 0;
        while (loudness <= audioThreshold) {
            loudness = GetAveragedVolume();
            yield return null;
        }

        hasTalked = true;
    }

    /// <summary>
    /// Mean absolute amplitude of the latest 256 samples of the looping buffer, just before the
    /// recording position; e.g. 256 samples of magnitude 0.1 give 0.1, compared against
    /// audioThreshold.
    /// </summary>
    float GetAveragedVolume() {
        float[] data = new float[256];
        float a = 0;
        // A negative start wraps back into the looping buffer; for example, position 100 in a
        // 44100-sample clip gives 100 - 256 + 44100 = 43944.
        int offset = Microphone.GetPosition(null) - data.Length;
        if (offset < 0) offset += mic.clip.samples;
        mic.clip.GetData(data, offset);
        foreach (float s in data) {
            a += Mathf.Abs(s);
        }
        return a / 256;
    }

}
