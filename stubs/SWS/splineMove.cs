// Stand-in for Simple Waypoint System (SWS): moves its transform along a PathManager's waypoints at its speed.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    /// <summary>
    /// Moves in straight lines from waypoint to waypoint at `speed` units per second, over the
    /// host's frames, and stops at the last one. events[i], when there is one, is invoked on
    /// reaching waypoint i. Waypoint positions are read as the mover reaches them, so moving
    /// waypoints are followed.
    /// </summary>
    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5f;
        /// <summary>
        /// Index of the waypoint last reached (the mover heads for the next one).
        /// </summary>
        public int currentPoint;
        /// <summary>
        /// When true, StartMove walks from where the mover stands to the first waypoint instead of
        /// jumping there.
        /// </summary>
        public bool moveToPath;
        public List<UnityEvent> events = new List<UnityEvent>();

        private bool moving;
        private bool paused;
        private float pauseTimer;
        // Index of the waypoint the mover is heading for.
        private int targetPoint;

        /// <summary>
        /// Starts the path from its first waypoint.
        /// </summary>
        public void StartMove()
        {
            if (pathContainer == null || pathContainer.waypoints.Length == 0)
            {
                return;
            }
            paused = false;
            moving = true;
            currentPoint = 0;
            if (moveToPath)
            {
                targetPoint = 0;
            }
            else
            {
                transform.position = pathContainer.waypoints[0].position;
                ReachWaypoint(0);
            }
        }

        /// <summary>
        /// Stops moving; StartMove starts again from the beginning.
        /// </summary>
        public void Stop()
        {
            moving = false;
            paused = false;
        }

        /// <summary>
        /// Holds the mover where it is, for `seconds` or, with 0, until Resume.
        /// </summary>
        public void Pause(float seconds)
        {
            paused = true;
            pauseTimer = seconds;
        }

        public void Resume()
        {
            paused = false;
        }

        /// <summary>
        /// Puts the mover on the given waypoint; if it is moving, it goes on from there.
        /// </summary>
        public void GoToWaypoint(int index)
        {
            if (pathContainer == null || index < 0 || index >= pathContainer.waypoints.Length)
            {
                return;
            }
            transform.position = pathContainer.waypoints[index].position;
            currentPoint = index;
            targetPoint = index + 1;
            if (targetPoint >= pathContainer.waypoints.Length)
            {
                moving = false;
            }
        }

        /// <summary>
        /// Changes the path and starts moving along it.
        /// </summary>
        public void SetPath(PathManager newPath)
        {
            Stop();
            pathContainer = newPath;
            StartMove();
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }
            if (paused)
            {
                if (pauseTimer > 0f)
                {
                    pauseTimer -= Time.deltaTime;
                    if (pauseTimer <= 0f)
                    {
                        paused = false;
                    }
                }
                return;
            }
            if (pathContainer == null)
            {
                moving = false;
                return;
            }
            float distance = speed * Time.deltaTime;
            // Several waypoints may be passed in one frame; an event may stop, pause or re-path the
            // mover, so the loop re-checks after each one.
            while (moving && !paused && distance > 0f && targetPoint < pathContainer.waypoints.Length)
            {
                Vector3 target = pathContainer.waypoints[targetPoint].position;
                Vector3 toTarget = target - transform.position;
                float left = toTarget.magnitude;
                if (left > distance)
                {
                    transform.position += toTarget / left * distance;
                    return;
                }
                transform.position = target;
                distance -= left;
                ReachWaypoint(targetPoint);
            }
        }

        private void ReachWaypoint(int index)
        {
            currentPoint = index;
            targetPoint = index + 1;
            if (targetPoint >= pathContainer.waypoints.Length)
            {
                moving = false;
            }
            if (index < events.Count && events[index] != null)
            {
                events[index].Invoke();
            }
        }
    }
}
