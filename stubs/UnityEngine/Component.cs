// Stand-in for Unity's Component, Behaviour and MonoBehaviour: messages found by name as Unity does
// (Awake, OnEnable, Start, Update, ...), enabled, coroutines, Invoke and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Components forward lookups and messages to their GameObject. MonoBehaviour finds message
    /// methods by name through cached reflection and runs Awake and OnEnable on activation. It
    /// starts coroutines and Invoke calls, and it stops or cancels them by flagging entries in the
    /// host's shared lists.
    /// </summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal override bool IsAlive()
        {
            return !destroyed && owner != null && !owner.destroyed;
        }

        internal virtual void OnAddedInternal()
        {
        }

        internal virtual void OnRemovedInternal()
        {
        }

        /// <summary>
        /// This is a plain string comparison here, so a tag that is not defined just gives false,
        /// whereas Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(string type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => owner.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => owner.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && owner != null && owner.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }

        internal virtual void OnActivatedInternal()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                CallMessage("Awake");
                if (destroyed || !owner.activeInHierarchy)
                    return;
            }
            if (enabledFlag && !onEnableCalled)
            {
                onEnableCalled = true;
                CallMessage("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                CallMessage("OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (owner == null || !owner.activeInHierarchy || !awoken)
                return;
            if (enabledFlag && !onEnableCalled)
            {
                onEnableCalled = true;
                CallMessage("OnEnable");
            }
            else if (!enabledFlag && onEnableCalled)
            {
                onEnableCalled = false;
                CallMessage("OnDisable");
            }
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue((type, name), out MethodInfo cached))
                    return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        .OrderByDescending(m => m.GetParameters().Length)
                        .FirstOrDefault();
                messageCache[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls the message method of that name, if the script has one; true if it has.</summary>
        internal bool CallMessage(string name, object arg = null, bool matchArg = false)
        {
            MethodInfo method = FindMessage(GetType(), name);
            if (method == null)
                return false;
            ParameterInfo[] ps = method.GetParameters();
            if (matchArg && ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                return false;
            object result;
            try
            {
                result = method.Invoke(this, ps.Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Report(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine)
                StartCoroutine(routine);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = FindMessage(GetType(), methodName);
            if (method == null)
                return null;
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null);
            Coroutine co = StartCoroutine(routine);
            if (co != null)
                co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineHost.coroutines)
                if (co.owner == this && co.root == routine)
                    co.finished = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.finished = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in EngineHost.coroutines)
                if (co.owner == this && co.methodName == methodName)
                    co.finished = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.coroutines)
                if (co.owner == this)
                    co.finished = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new InvokeCall { target = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke()
        {
            foreach (InvokeCall call in EngineHost.invokes)
                if (call.target == this)
                    call.cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeCall call in EngineHost.invokes)
                if (call.target == this && call.method == methodName)
                    call.cancelled = true;
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.invokes.Any(c => c.target == this && c.method == methodName && !c.cancelled);
        }

        public bool IsInvoking()
        {
            return EngineHost.invokes.Any(c => c.target == this && !c.cancelled);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
