// Stand-in for Cinema Director (CinemaDirector): a cutscene that plays its Duration in host time and raises its events.
using System;
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Play starts (or resumes) the cutscene; each frame its time advances by Time.deltaTime and its
    /// track groups (the TrackGroup components under it) fire their items. At Duration it stops
    /// playing and raises CutsceneFinished. Pause raises CutscenePaused, Stop goes back to the start
    /// and raises CutsceneFinished. The events' type is EventHandler because src's CutsceneHandler
    /// delegate is declared in src, which this assembly cannot see; handlers are (object, CutsceneEventArgs)
    /// methods either way.
    /// </summary>
    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState
        {
            Inactive,
            Playing,
            Scrubbing,
            Paused
        }

        [SerializeField]
        private float duration = 30f;

        private CutsceneState state = CutsceneState.Inactive;
        private float runningTime;
        private bool initialized;

        public event EventHandler<CutsceneEventArgs> CutsceneStarted;
        public event EventHandler<CutsceneEventArgs> CutsceneFinished;
        public event EventHandler<CutsceneEventArgs> CutscenePaused;

        /// <summary>
        /// Length of the cutscene in seconds.
        /// </summary>
        public float Duration
        {
            get { return duration; }
            set { duration = Mathf.Max(0f, value); }
        }

        public float RunningTime
        {
            get { return runningTime; }
        }

        public CutsceneState State
        {
            get { return state; }
        }

        /// <summary>
        /// From the start when inactive (raises CutsceneStarted), otherwise from where it is.
        /// </summary>
        public void Play()
        {
            if (state == CutsceneState.Playing)
            {
                return;
            }
            bool fromStart = state == CutsceneState.Inactive;
            if (fromStart)
            {
                runningTime = 0f;
                InitializeGroups();
            }
            state = CutsceneState.Playing;
            if (fromStart && CutsceneStarted != null)
            {
                CutsceneStarted(this, new CutsceneEventArgs());
            }
        }

        public void Pause()
        {
            if (state == CutsceneState.Paused)
            {
                return;
            }
            state = CutsceneState.Paused;
            if (CutscenePaused != null)
            {
                CutscenePaused(this, new CutsceneEventArgs());
            }
        }

        /// <summary>
        /// Ends playback, stops the tracks and goes back to time 0.
        /// </summary>
        public void Stop()
        {
            if (state == CutsceneState.Inactive && !initialized)
            {
                return;
            }
            TrackGroup[] groups = GetTrackGroups();
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].Stop();
            }
            initialized = false;
            runningTime = 0f;
            state = CutsceneState.Inactive;
            if (CutsceneFinished != null)
            {
                CutsceneFinished(this, new CutsceneEventArgs());
            }
        }

        /// <summary>
        /// Jumps to the given time (clamped to [0, Duration]) and holds there until Play or Pause.
        /// </summary>
        public void ScrubToTime(float newTime)
        {
            if (!initialized)
            {
                InitializeGroups();
            }
            runningTime = Mathf.Clamp(newTime, 0f, duration);
            state = CutsceneState.Scrubbing;
            TrackGroup[] groups = GetTrackGroups();
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].SetRunningTime(runningTime);
            }
        }

        private TrackGroup[] GetTrackGroups()
        {
            return GetComponentsInChildren<TrackGroup>();
        }

        private void Update()
        {
            if (state != CutsceneState.Playing)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            runningTime = Mathf.Min(runningTime + deltaTime, duration);
            TrackGroup[] groups = GetTrackGroups();
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].UpdateTrackGroup(runningTime, deltaTime);
            }
            if (runningTime >= duration)
            {
                // The state is set before the event so that its handlers may scrub, pause or play.
                state = CutsceneState.Inactive;
                if (CutsceneFinished != null)
                {
                    CutsceneFinished(this, new CutsceneEventArgs());
                }
            }
        }

        private void InitializeGroups()
        {
            TrackGroup[] groups = GetTrackGroups();
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].Initialize();
            }
            initialized = true;
        }
    }
}
