// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener, Microphone, UnityEngine.Audio mixers): nothing
// is heard; a source plays its clip for the clip's length in host (scaled) time, a microphone records silence.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Clips are silent sample counts. An AudioSource keeps a position anchored to Time.time and
    /// rebases it before pitch or loop changes. One-shots only extend a deadline read by isPlaying.
    /// The microphone and the mixers track state without making sound.
    /// </summary>
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }

        /// <summary>Clips hold silence: the requested range reads as zeros.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Clear(data, 0, data.Length);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float pitchValue = 1f;
        bool loopValue;
        bool playing;
        bool paused;
        float position;     // seconds into the clip at anchorTime (negative while a PlayDelayed waits)
        float anchorTime;
        float oneShotsEnd = float.NegativeInfinity;

        /// <summary>
        /// Volume, mute, the 3D settings and the mixer group are only stored here and change
        /// nothing, because nothing is played.
        /// </summary>
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool spatialize { get; set; }
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                if (clipValue == value)
                    return;
                clipValue = value;
                playing = false;
                position = 0f;
            }
        }

        public float pitch
        {
            get { return pitchValue; }
            set
            {
                Rebase();
                pitchValue = value;
            }
        }

        public bool loop
        {
            get { return loopValue; }
            set
            {
                Rebase();
                loopValue = value;
                if (!loopValue && clipValue != null && clipValue.length > 0f && position > 0f)
                    position %= clipValue.length;
            }
        }

        /// <summary>Playback position in seconds of the clip.</summary>
        public float time
        {
            get
            {
                float p = Mathf.Max(0f, Position());
                float length = clipValue != null ? clipValue.length : 0f;
                if (length <= 0f)
                    return 0f;
                return loopValue ? p % length : Mathf.Min(p, length);
            }
            set
            {
                position = value;
                anchorTime = Time.time;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled || paused)
                    return false;
                if (Time.time < oneShotsEnd)
                    return true;
                if (!playing || clipValue == null)
                    return false;
                return loopValue || Position() < clipValue.length;
            }
        }

        float Position()
        {
            if (!playing || paused)
                return position;
            // Position follows Time.time, so it slows or stops with Time.timeScale, whereas
            // Unity's playback runs on the audio clock whatever the time scale.
            return position + (Time.time - anchorTime) * Mathf.Abs(pitchValue);
        }

        void Rebase()
        {
            position = Position();
            anchorTime = Time.time;
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled || clipValue == null)
                return;
            playing = true;
            paused = false;
            position = -delay * Mathf.Abs(pitchValue);
            anchorTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled || clip == null || pitchValue == 0f)
                return;
            oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length / Mathf.Abs(pitchValue));
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            oneShotsEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (paused)
                return;
            position = Position();
            paused = true;
            oneShotsEnd = float.NegativeInfinity;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            anchorTime = Time.time;
        }

        internal override void OnActivatedInternal()
        {
            Stop();
            if (playOnAwake && enabled)
                Play();
        }

        internal override void OnEnabledChanged()
        {
            if (!enabled)
                Stop();
            else if (playOnAwake && owner != null && owner.activeInHierarchy)
                Play();
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }

        static AudioListener()
        {
            EngineHost.ResetHooks += () =>
            {
                volume = 1f;
                pause = false;
            };
        }
    }

    /// <summary>Microphones record silence for the length asked, in host (scaled) time.</summary>
    public static class Microphone
    {
        static string[] deviceNames = { "Microphone" };
        static AudioClip recording;
        static bool recordingLoop;
        static float recordingStart;

        static Microphone()
        {
            EngineHost.ResetHooks += () =>
            {
                deviceNames = new[] { "Microphone" };
                recording = null;
            };
        }

        public static string[] devices
        {
            get { return (string[])deviceNames.Clone(); }
        }

        // Host: the microphones present (one named "Microphone" unless set).
        public static void SetDevices(params string[] names)
        {
            deviceNames = names ?? new string[0];
        }

        /// <summary>
        /// The device name is ignored here: any name, null included, starts the single shared
        /// recording, and End and IsRecording likewise act on it whatever name they get, whereas
        /// Unity records per device.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (deviceNames.Length == 0)
                return null;
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordingLoop = loop;
            recordingStart = Time.time;
            return recording;
        }

        public static void End(string deviceName)
        {
            recording = null;
        }

        public static bool IsRecording(string deviceName)
        {
            return recording != null && (recordingLoop || Time.time - recordingStart < recording.length);
        }

        /// <summary>The sample the recording has reached in its clip.</summary>
        public static int GetPosition(string deviceName)
        {
            if (recording == null || recording.samples == 0)
                return 0;
            int reached = (int)((Time.time - recordingStart) * recording.frequency);
            return recordingLoop ? reached % recording.samples : Math.Min(reached, recording.samples);
        }

        /// <summary>0 and 0: the device takes any sample rate.</summary>
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = 0;
            maxFreq = 0;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        // Host: the snapshot last transitioned to (the first one until then).
        public AudioMixerSnapshot activeSnapshot { get; internal set; }

        // Host: a mixer asset with its group paths ("Master/Game SFX/Music") and snapshot names.
        public static AudioMixer Create(string name, string[] groupPaths, params string[] snapshotNames)
        {
            AudioMixer mixer = new AudioMixer();
            mixer.name = name;
            foreach (string path in groupPaths)
            {
                AudioMixerGroup group = new AudioMixerGroup();
                group.name = path.Substring(path.LastIndexOf('/') + 1);
                group.path = path;
                group.audioMixer = mixer;
                mixer.groups.Add(group);
            }
            foreach (string snapshotName in snapshotNames)
            {
                AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
                snapshot.name = snapshotName;
                snapshot.audioMixer = mixer;
                mixer.snapshots.Add(snapshot);
            }
            if (mixer.snapshots.Count > 0)
                mixer.activeSnapshot = mixer.snapshots[0];
            return mixer;
        }

        /// <summary>The groups whose path contains subPath, in the mixer's order.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.FindAll(g => g.path.Contains(subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal string path;

        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        /// <summary>
        /// The snapshot switches at once here and timeToReach is ignored, whereas Unity blends
        /// toward it over that time.
        /// </summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
                audioMixer.activeSnapshot = this;
        }
    }
}
