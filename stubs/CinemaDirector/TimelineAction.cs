// Stand-in for Cinema Director (CinemaDirector): a timeline item that lasts Duration seconds from its Firetime.
using UnityEngine;

namespace CinemaDirector
{
    public class TimelineAction : TimelineItem
    {
        [SerializeField]
        private float duration = 0f;

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float EndTime
        {
            get { return Firetime + duration; }
        }

        /// <summary>
        /// Called when the cutscene's time enters [Firetime, EndTime).
        /// </summary>
        public virtual void Trigger()
        {
        }

        /// <summary>
        /// Called when the cutscene's time leaves [Firetime, EndTime).
        /// </summary>
        public virtual void End()
        {
        }
    }
}
