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
        private sealed class ActionState
        {
            public float value;
            public int changeFrame = -1;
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
            return state != null && state.value != 0f && state.changeFrame == Time.frameCount;
        }

        public bool GetButtonUp(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null && state.value == 0f && state.changeFrame == Time.frameCount;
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
            if ((state.value != 0f) != (value != 0f))
            {
                state.changeFrame = Time.frameCount + 1;
            }
            state.value = value;
        }

        private float GetValue(string actionName)
        {
            ActionState state = Find(actionName);
            return state != null ? state.value : 0f;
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
