// Stand-in for the Unity engine's player loop: the host API (the one surface Unity lacks) that steps frames,
// runs the life cycle, coroutines and invokes in Unity's order, resets the world and fills loaded scenes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static float fixedAccumulator;
        internal static bool inFrame;

        /// <summary>Scene names in build order (SceneManager's build indices).</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>True once Application.Quit() was called; the host's loop ends.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Folder of Application.persistentDataPath and PlayerPrefs.</summary>
        public static string DataPath { get; private set; } = Path.Combine(Path.GetTempPath(), "unity-host-data");

        /// <summary>Exceptions thrown by scripts (logged and skipped, as in Unity); tests check it.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        public static void SetDataPath(string path)
        {
            DataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(DataPath);
            PlayerPrefs.Reload();
        }

        /// <summary>Whatever builds a scene's objects when the scene named is loaded (a scene is empty otherwise).</summary>
        public static void OnSceneLoad(string sceneName, Action build)
        {
            sceneBuilders[sceneName] = build;
        }

        internal static void BuildScene(string sceneName)
        {
            if (sceneBuilders.TryGetValue(sceneName, out Action build))
                build();
        }

        /// <summary>Creates a GameObject that stands for an asset (a prefab): it is not in any scene and runs nothing.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        /// <summary>Clears every object, scene, key and timer, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            Errors.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            sceneBuilders.Clear();
            BuildScenes.Clear();
            fixedAccumulator = 0f;
            inFrame = false;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            ResetHooks?.Invoke();
        }

        /// <summary>Other stand-ins clear their static state here.</summary>
        public static event Action ResetHooks;

        public static void Run(float seconds, float deltaTime = 1f / 90f)
        {
            int frames = (int)System.Math.Ceiling(seconds / deltaTime - 0.0001f);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step(deltaTime);
        }

        /// <summary>Steps one frame of deltaTime seconds: fixed steps, Start, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Step(float deltaTime = 1f / 90f)
        {
            inFrame = true;
            Time.BeginFrame(deltaTime);
            CallStarts();
            fixedAccumulator += deltaTime * Time.timeScale;
            // Every whole fixed step that the frame's scaled time covers runs in this frame,
            // however long the frame was. In Unity, Time.maximumDeltaTime caps the time a frame
            // adds, and that limits how many FixedUpdate steps one frame can run.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                ForEachBehaviour("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(Coroutine.Phase.FixedUpdate);
                Time.EndFixed();
            }
            Time.phase = Coroutine.Phase.Update;
            Input.BeginFrame();
            ForEachBehaviour("Update");
            RunInvokes();
            RunCoroutines(Coroutine.Phase.Update);
            ForEachBehaviour("LateUpdate");
            Time.phase = Coroutine.Phase.EndOfFrame;
            RunCoroutines(Coroutine.Phase.EndOfFrame);
            FlushDestroy();
            SceneManager.EndOfFrame();
            FlushDestroy();
            Time.phase = Coroutine.Phase.Update;
            inFrame = false;
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && !mb.destroyed)
                        list.Add(mb);
            }
            return list;
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                {
                    mb.started = true;
                    mb.CallMessage("Start");
                }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
                    continue;
                if (!mb.started)
                {
                    mb.started = true;
                    mb.CallMessage("Start");
                    if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
                        continue;
                }
                mb.CallMessage(message);
            }
        }

        static void RunCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished)
                    co.TryResume(phase);
            coroutines.RemoveAll(c => c.finished);
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.cancelled || Time.time < call.time)
                    continue;
                MonoBehaviour mb = call.target;
                if (mb == null)
                {
                    call.cancelled = true;
                    continue;
                }
                if (!mb.gameObject.activeInHierarchy)
                    continue;
                call.cancelled = true;
                mb.CallMessage(call.method);
            }
            invokes.RemoveAll(c => c.cancelled);
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list)
                    Object.DestroyNow(o);
            }
        }

        /// <summary>Calls OnApplicationQuit on every live behaviour (Application.Quit does this).</summary>
        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour mb in LiveBehaviours())
                mb.CallMessage("OnApplicationQuit");
        }
    }

    internal class InvokeCall
    {
        public MonoBehaviour target;
        public string method;
        public float time;
        public bool cancelled;
    }
}
