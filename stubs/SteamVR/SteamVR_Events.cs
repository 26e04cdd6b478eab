// Stand-in for SteamVR (SteamVR_Events): events with listeners, and Actions that listen while enabled.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

/// <summary>
/// Keeps each event as a plain list of listeners, and each system event type gets its own event the
/// first time it is asked for. An Action adds its handler to its event when enabled and removes it
/// when disabled. Once the class has been used, EngineHost's reset empties every listener list.
/// </summary>
public static class SteamVR_Events
{
    public class Event<T>
    {
        private readonly List<global::System.Action<T>> listeners = new List<global::System.Action<T>>();

        public void Listen(global::System.Action<T> action)
        {
            listeners.Add(action);
        }

        public void Remove(global::System.Action<T> action)
        {
            listeners.Remove(action);
        }

        // Host: raises the event (e.g. SteamVR_Events.InputFocus.Send(false)).
        public void Send(T arg)
        {
            // A copy, so listeners may add or remove themselves while being called.
            foreach (global::System.Action<T> listener in listeners.ToArray())
            {
                listener(arg);
            }
        }

        internal void Clear()
        {
            listeners.Clear();
        }
    }

    public class Event<T0, T1>
    {
        private readonly List<global::System.Action<T0, T1>> listeners = new List<global::System.Action<T0, T1>>();

        public void Listen(global::System.Action<T0, T1> action)
        {
            listeners.Add(action);
        }

        public void Remove(global::System.Action<T0, T1> action)
        {
            listeners.Remove(action);
        }

        public void Send(T0 arg0, T1 arg1)
        {
            foreach (global::System.Action<T0, T1> listener in listeners.ToArray())
            {
                listener(arg0, arg1);
            }
        }

        internal void Clear()
        {
            listeners.Clear();
        }
    }

    // Listens to its event while enabled; starts disabled.
    public abstract class Action
    {
        private bool _enabled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                {
                    return;
                }
                _enabled = value;
                if (value)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }

        protected abstract void Enable();
        protected abstract void Disable();
    }

    private class Action<T> : Action
    {
        private readonly Event<T> source;
        private readonly global::System.Action<T> action;

        public Action(Event<T> source, global::System.Action<T> action)
        {
            this.source = source;
            this.action = action;
        }

        protected override void Enable()
        {
            source.Listen(action);
        }

        protected override void Disable()
        {
            source.Remove(action);
        }
    }

    private class Action<T0, T1> : Action
    {
        private readonly Event<T0, T1> source;
        private readonly global::System.Action<T0, T1> action;

        public Action(Event<T0, T1> source, global::System.Action<T0, T1> action)
        {
            this.source = source;
            this.action = action;
        }

        protected override void Enable()
        {
            source.Listen(action);
        }

        protected override void Disable()
        {
            source.Remove(action);
        }
    }

    // Device index and whether it is now connected.
    public static readonly Event<int, bool> DeviceConnected = new Event<int, bool>();

    // Whether this application has the input focus.
    public static readonly Event<bool> InputFocus = new Event<bool>();

    private static readonly Dictionary<EVREventType, Event<VREvent_t>> systemEvents = new Dictionary<EVREventType, Event<VREvent_t>>();

    static SteamVR_Events()
    {
        EngineHost.ResetHooks += Reset;
    }

    public static Action DeviceConnectedAction(global::System.Action<int, bool> action)
    {
        return new Action<int, bool>(DeviceConnected, action);
    }

    public static Action InputFocusAction(global::System.Action<bool> action)
    {
        return new Action<bool>(InputFocus, action);
    }

    public static Action SystemAction(EVREventType eventType, global::System.Action<VREvent_t> action)
    {
        return new Action<VREvent_t>(SystemEvent(eventType), action);
    }

    internal static void SendSystem(EVREventType eventType, VREvent_t vrEvent)
    {
        SystemEvent(eventType).Send(vrEvent);
    }

    // Drops every listener when the host resets the world.
    private static void Reset()
    {
        DeviceConnected.Clear();
        InputFocus.Clear();
        foreach (Event<VREvent_t> systemEvent in systemEvents.Values)
        {
            systemEvent.Clear();
        }
    }

    private static Event<VREvent_t> SystemEvent(EVREventType eventType)
    {
        Event<VREvent_t> systemEvent;
        if (!systemEvents.TryGetValue(eventType, out systemEvent))
        {
            systemEvent = new Event<VREvent_t>();
            systemEvents[eventType] = systemEvent;
        }
        return systemEvent;
    }
}
