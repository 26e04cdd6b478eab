// Stand-in for Cinema Director (CinemaDirector): a track of a TrackGroup; fires its items as the cutscene's time passes.
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// The items are the TimelineItem components under the track's transform. An action is "in"
    /// while Firetime &lt;= time &lt; EndTime: it is triggered when the time enters that window and
    /// ended when the time leaves it. Subclasses (ShotTrack) replace this with their own rules.
    /// </summary>
    public class TimelineTrack : MonoBehaviour
    {
        /// <summary>
        /// The cutscene time this track was last brought to.
        /// </summary>
        protected float elapsedTime;

        public TimelineItem[] GetTimelineItems()
        {
            return GetComponentsInChildren<TimelineItem>();
        }

        public virtual void Initialize()
        {
            elapsedTime = 0f;
            TimelineItem[] items = GetTimelineItems();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Initialize();
            }
            for (int i = 0; i < items.Length; i++)
            {
                TimelineAction action = items[i] as TimelineAction;
                if (action != null && IsIn(action, 0f))
                {
                    action.Trigger();
                }
            }
        }

        public virtual void UpdateTrack(float time, float deltaTime)
        {
            SetTime(time);
        }

        public virtual void SetTime(float time)
        {
            float oldTime = elapsedTime;
            elapsedTime = time;
            TimelineItem[] items = GetTimelineItems();
            for (int i = 0; i < items.Length; i++)
            {
                TimelineAction action = items[i] as TimelineAction;
                if (action == null)
                {
                    continue;
                }
                bool wasIn = IsIn(action, oldTime);
                bool isIn = IsIn(action, time);
                bool passedOver = !wasIn && !isIn
                    && Mathf.Min(oldTime, time) < action.Firetime && Mathf.Max(oldTime, time) >= action.EndTime;
                if ((!wasIn && isIn) || passedOver)
                {
                    action.Trigger();
                }
                if ((wasIn && !isIn) || passedOver)
                {
                    action.End();
                }
            }
        }

        public virtual void Stop()
        {
            TimelineItem[] items = GetTimelineItems();
            for (int i = 0; i < items.Length; i++)
            {
                TimelineAction action = items[i] as TimelineAction;
                if (action != null && IsIn(action, elapsedTime))
                {
                    action.End();
                }
                items[i].Stop();
            }
            elapsedTime = 0f;
        }

        private static bool IsIn(TimelineAction action, float time)
        {
            return time >= action.Firetime && time < action.EndTime;
        }
    }
}
