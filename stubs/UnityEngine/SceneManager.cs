// Stand-in for Unity's UnityEngine.SceneManagement: LoadScene(Async) unloads what is not DontDestroyOnLoad, makes
// the named scene active and raises sceneLoaded. Scenes are empty unless the host fills them (EngineHost.OnSceneLoad).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }

        public int buildIndex
        {
            get { return EngineHost.BuildScenes.IndexOf(sceneName); }
        }

        public bool isLoaded
        {
            get { return handle != 0 && SceneManager.loaded.Contains(this); }
        }

        public bool IsValid()
        {
            return handle != 0;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool sync)> pending = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static int nextHandle = 1;
        static Scene active;
        internal static Scene dontDestroyScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            active = NewScene("Boot");
            loaded.Add(active);
            dontDestroyScene = NewScene("DontDestroyOnLoad");
        }

        static SceneManager()
        {
            Reset();
        }

        static Scene NewScene(string name)
        {
            return new Scene { handle = nextHandle++, sceneName = name };
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (Scene s in loaded)
                if (s.name == name)
                    return s;
            return default(Scene);
        }

        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= EngineHost.BuildScenes.Count)
                throw new ArgumentException("Scene with build index " + buildIndex + " is not in the build list.");
            return EngineHost.BuildScenes[buildIndex];
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The name is queued without a check against EngineHost.BuildScenes, whereas Unity logs an
        /// error and loads nothing for a scene missing from the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending.Add((sceneName, mode, new AsyncOperation(), true));
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(NameOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, mode, op, false));
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        }

        /// <summary>
        /// Unlike Unity, which refuses to unload the last loaded scene, any loaded scene can be
        /// unloaded here, the last one included.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            Scene scene = GetSceneByName(sceneName);
            if (!scene.IsValid())
                return false;
            Unload(scene);
            return true;
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go.scene == scene && go.transform.parent == null)
                    Object.DestroyNow(go);
            loaded.Remove(scene);
            if (active == scene && loaded.Count > 0)
                active = loaded[0];
            sceneUnloaded?.Invoke(scene);
        }

        /// <summary>Loads what was asked for during the frame. An async load reports 0.9 for one frame, then
        /// activates once allowSceneActivation is true.</summary>
        internal static void EndOfFrame()
        {
            foreach (var load in pending.ToArray())
            {
                AsyncOperation op = load.op;
                if (!load.sync && op.progressValue < 0.9f)
                {
                    op.progressValue = 0.9f;
                    continue;
                }
                if (!op.allowSceneActivation)
                    continue;
                pending.Remove(load);
                Load(load.name, load.mode);
                op.Complete();
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loaded.ToArray())
                    Unload(s);
            Scene scene = NewScene(sceneName);
            loaded.Add(scene);
            Scene previous = mode == LoadSceneMode.Single ? scene : active;
            active = scene;
            EngineHost.BuildScene(sceneName);
            if (mode == LoadSceneMode.Additive)
                active = previous;
            // As in Unity, a handler's exception is logged and the load goes on.
            try
            {
                sceneLoaded?.Invoke(scene, mode);
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        }
    }
}
