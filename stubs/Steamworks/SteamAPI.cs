// Stand-in for Steamworks.NET (Steamworks): SteamAPI, a local Steam client kept in memory. Callbacks and
// call results wait in one queue and are delivered, in order, on the next SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        // Delivery queue: each entry raises one callback or answers one call.
        private static List<Action> s_Queue = new List<Action>();
        private static ulong s_NextCall = 1;

        internal static List<object> s_Callbacks = new List<object>();     // Callback<T> objects
        internal static List<object> s_CallResults = new List<object>();   // CallResult<T> objects that wait for a call

        // Starts the local client. There is no Steam process to reach, so it always starts.
        public static bool Init()
        {
            return true;
        }

        // Delivers what was queued before this call; what the handlers queue waits for the next call.
        public static void RunCallbacks()
        {
            List<Action> due = s_Queue;
            s_Queue = new List<Action>();
            foreach (Action deliver in due)
            {
                deliver();
            }
        }

        // Host: opens (true) or closes (false) the overlay; GameOverlayActivated_t is raised on the next RunCallbacks.
        public static void HostSetOverlayActive(bool active)
        {
            GameOverlayActivated_t data = new GameOverlayActivated_t();
            data.m_bActive = (byte)(active ? 1 : 0);
            QueueCallback(data);
        }

        // Forgets everything (stats, achievements, leaderboards, queued results, registered callbacks);
        // runs on EngineHost.Reset() (see SteamManager).
        internal static void Reset()
        {
            s_Queue.Clear();
            s_Callbacks.Clear();
            s_CallResults.Clear();
            s_NextCall = 1;
            SteamUserStats.Reset();
        }

        internal static void QueueCallback<T>(T data) where T : struct
        {
            s_Queue.Add(() => Callback<T>.Dispatch(data));
        }

        // Queues a callback with a step that runs just before it is delivered (e.g. the data arriving).
        internal static void QueueCallback<T>(T data, Action onArrival) where T : struct
        {
            s_Queue.Add(() =>
            {
                onArrival();
                Callback<T>.Dispatch(data);
            });
        }

        // Starts an asynchronous call whose result is already known; it is handed to the CallResult
        // set on the returned handle on the next RunCallbacks.
        internal static SteamAPICall_t QueueCallResult<T>(T result) where T : struct
        {
            ulong handle = s_NextCall++;
            s_Queue.Add(() => CallResult<T>.Dispatch(handle, result));
            return new SteamAPICall_t(handle);
        }
    }
}
