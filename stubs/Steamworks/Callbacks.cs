// Stand-in for Steamworks.NET (Steamworks): Callback<T> and CallResult<T>, answered on SteamAPI.RunCallbacks().
using System.Collections.Generic;

namespace Steamworks
{
    // Receives every callback of type T raised after it was created, on SteamAPI.RunCallbacks().
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate m_Func;

        private Callback(DispatchDelegate func)
        {
            m_Func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            SteamAPI.s_Callbacks.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param)
        {
            // A copy, so a handler that creates a callback does not change the list being walked.
            List<object> registered = new List<object>(SteamAPI.s_Callbacks);
            foreach (object o in registered)
            {
                Callback<T> callback = o as Callback<T>;
                if (callback != null && callback.m_Func != null)
                {
                    callback.m_Func(param);
                }
            }
        }
    }

    // Receives the result of the one asynchronous call it was last Set on. Setting it on a new call
    // drops the result of the call it was waiting for.
    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private ulong m_hAPICall;   // 0 while waiting for nothing

        private CallResult(APIDispatchDelegate func)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            return new CallResult<T>(func);
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            m_hAPICall = hAPICall.m_SteamAPICall;
            if (m_hAPICall != 0 && !SteamAPI.s_CallResults.Contains(this))
            {
                SteamAPI.s_CallResults.Add(this);
            }
        }

        internal static void Dispatch(ulong hAPICall, T result)
        {
            List<object> waiting = new List<object>(SteamAPI.s_CallResults);
            foreach (object o in waiting)
            {
                CallResult<T> callResult = o as CallResult<T>;
                if (callResult == null || callResult.m_hAPICall != hAPICall)
                {
                    continue;
                }

                callResult.m_hAPICall = 0;
                SteamAPI.s_CallResults.Remove(callResult);
                if (callResult.m_Func != null)
                {
                    callResult.m_Func(result, false);
                }
            }
        }
    }
}
