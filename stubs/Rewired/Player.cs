// Stand-in for Rewired (Rewired.Player): plain replacement with only the members that src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// One player's actions, read by name. Each action has one value set by the host: a button
    /// action is 1 while pressed, an axis action is its axis value; any non-zero value is "pressed".
    /// </summary>
    public class Player
    {
        /// <summary>
        /// A value set by the host is seen from the next frame on; changeFrame is the frame in which
        /// the button state (value non-zero or not) last changed.
        /// </summary>
        private sealed class ActionState
        {
            public float value;
            public float previousValue;
            public int valueFrame;
            public int changeFrame = -1;

            public float Current
            {
                get { return Time.frameCount >= valueFrame ? value : previousValue; }
            }
        }

        private readonly Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();
        private readonly Dictionary<int, float> motorLevels = new Dictionary<int, float>();
        private readonly ControllerHelper controllerHelper = new ControllerHelper();

        internal Player()
        {
        }

        public ControllerHelper controllers
        {
            get { return controllerHelper; }
        }

        public bool GetButton(string actionName)
        {
            return GetValue(actionName) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && state.changeFrame == Time.frameCount && state.Current != 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && state.changeFrame == Time.frameCount && state.Current == 0f;
        }

        public float GetAxis(string actionName)
        {
            return GetValue(actionName);
        }

        public float GetAxisRaw(string actionName)
        {
            return GetValue(actionName);
        }

        public void SetVibration(int motorIndex, float motorLevel)
        {
            motorLevels[motorIndex] = motorLevel;
        }

        public void StopVibration()
        {
            motorLevels.Clear();
        }

        internal float GetMotorLevel(int motorIndex)
        {
            float level;
            return motorLevels.TryGetValue(motorIndex, out level) ? level : 0f;
        }

        internal void SetActionValue(string actionName, float value)
        {
            ActionState state = Find(actionName);
            if (state == null)
            {
                state = new ActionState();
                actions[actionName] = state;
            }
            float seen = state.Current;
            int nextFrame = Time.frameCount + 1;
            if ((seen != 0f) != (value != 0f))
            {
                state.changeFrame = nextFrame;
            }
            else if (state.changeFrame == nextFrame)
            {
                // Pressed and released again before the frame saw it: no edge.
                state.changeFrame = -1;
            }
            state.previousValue = seen;
            state.value = value;
            state.valueFrame = nextFrame;
        }

        private float GetValue(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null ? state.Current : 0f;
        }

        private ActionState Find(string actionName)
        {
            ActionState state;
            return actionName != null && actions.TryGetValue(actionName, out state) ? state : null;
        }

        /// <summary>The player's controllers; the host says which one was used last.</summary>
        public sealed class ControllerHelper
        {
            private readonly Dictionary<ControllerType, Controller> byType = new Dictionary<ControllerType, Controller>();
            private Controller lastActive;

            internal ControllerHelper()
            {
            }

            /// <summary>Null until the host reports a controller as used.</summary>
            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            internal void SetLastActive(ControllerType type)
            {
                Controller controller;
                if (!byType.TryGetValue(type, out controller))
                {
                    controller = new Controller(type);
                    byType[type] = controller;
                }
                lastActive = controller;
            }
        }
    }
}
