// Stand-in for Unity's Resources: Load returns what the host registered for the path, else null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        static Resources()
        {
            EngineHost.ResetHooks += () => assets.Clear();
        }

        // Host: the asset found at that path under a Resources folder (e.g. a prefab from EngineHost.CreatePrefab).
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The asset at path if it is of the type (for a component type, that component of a prefab), else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!assets.TryGetValue(path, out Object asset) || asset == null)
                return null;
            if (systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }
}
