// Stand-in for Cinema Director (CinemaDirector): an item placed on a TimelineTrack at its Firetime.
using UnityEngine;

namespace CinemaDirector
{
    public class TimelineItem : MonoBehaviour
    {
        [SerializeField]
        private float firetime = 0f;

        /// <summary>
        /// Time in seconds from the cutscene's start at which the item fires.
        /// </summary>
        public float Firetime
        {
            get { return firetime; }
            set { firetime = value; }
        }

        /// <summary>
        /// Called by the track when the cutscene starts playing (or is first scrubbed).
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Called by the track when the cutscene is stopped.
        /// </summary>
        public virtual void Stop()
        {
        }
    }
}
