/*
 * Turns live input from the default microphone into a loudness value every frame. Start records
 * into a looping one-second clip and plays it muted on an added AudioSource. Update then scales
 * the mean absolute amplitude of the newest 256 samples by sensitivity.
 */
using UnityEngine;
using System.Collections;

public class MicrophoneInput : MonoBehaviour {
    public float sensitivity = 100;
    public float loudness = 0;

    AudioSource MicAuido;

    IEnumerator Start()
    {
        MicAuido = gameObject.AddComponent<AudioSource>();
        MicAuido.clip = Microphone.Start(null, true, 1, 44100);
        MicAuido.loop = true;
        MicAuido.mute = true;
        // Playback starts only once the microphone has written at least one sample.
        while (!(Microphone.GetPosition(null) > 0)) { yield return null; }
        MicAuido.Play();
        yield return null;
    }

    private void Update()
    {
        loudness = GetAveragedVolume() * sensitivity;
    }

    float GetAveragedVolume()
    {
        // Averages the latest 256 samples of the clip, just before the recording position.
        float[] data = new float[256];
        float sum = 0;
        int offset = Microphone.GetPosition(null) - data.Length;
        // Early in a pass the window would begin before sample 0, so it wraps to the clip's end:
        // position 100 gives offset -156, which becomes 43944 with a 44100-sample clip.
        if (offset < 0) offset += MicAuido.clip.samples;
        MicAuido.clip.GetData(data, offset);
        foreach (float s in data)
        {
            sum += Mathf.Abs(s);
        }
        // Samples lie in -1..1, so the mean is 0..1, and with sensitivity 100 loudness runs from 0
        // to 100.
        return sum / 256;
    }
}
