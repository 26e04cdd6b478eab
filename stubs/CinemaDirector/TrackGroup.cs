// Stand-in for Cinema Director (CinemaDirector): a group of TimelineTracks under a Cutscene.
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// The tracks are the TimelineTrack components under the group's transform; the group passes
    /// the cutscene's calls on to each of them.
    /// </summary>
    public class TrackGroup : MonoBehaviour
    {
        private TimelineTrack[] GetTracks()
        {
            return GetComponentsInChildren<TimelineTrack>();
        }

        public virtual void Initialize()
        {
            TimelineTrack[] tracks = GetTracks();
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].Initialize();
            }
        }

        public virtual void UpdateTrackGroup(float time, float deltaTime)
        {
            TimelineTrack[] tracks = GetTracks();
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].UpdateTrack(time, deltaTime);
            }
        }

        public virtual void SetRunningTime(float time)
        {
            TimelineTrack[] tracks = GetTracks();
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].SetTime(time);
            }
        }

        public virtual void Stop()
        {
            TimelineTrack[] tracks = GetTracks();
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].Stop();
            }
        }
    }
}
