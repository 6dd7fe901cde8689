// Stand-in for UnityEngine: Resources (registered prefab templates, else blank placeholders named after the path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Prefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    return prefab;
                }
                if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return prefab.GetComponent(systemTypeInstance);
                }
            }
            // A path without a registered prefab, or a type other than GameObject or a Component,
            // gives a blank object named after the last path segment, cached per type and path;
            // Unity returns null for an asset it cannot find.
            string key = systemTypeInstance.FullName + ":" + path;
            if (!s_placeholders.TryGetValue(key, out Object placeholder))
            {
                placeholder = Placeholder(path, systemTypeInstance);
                s_placeholders[key] = placeholder;
            }
            return placeholder;
        }

        private static GameObject Prefab(string path)
        {
            if (!s_prefabs.TryGetValue(path, out GameObject prefab) && s_builders.TryGetValue(path, out Func<GameObject> build))
            {
                EngineHost.s_assetDepth++;
                try
                {
                    prefab = build();
                }
                finally
                {
                    EngineHost.s_assetDepth--;
                }
                s_prefabs[path] = prefab;
            }
            return prefab;
        }

        private static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object result;
            EngineHost.s_assetDepth++;
            try
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    result = new GameObject(name);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    var go = new GameObject(name);
                    result = type.IsAssignableFrom(typeof(RectTransform)) ? go.transform : go.AddComponent(type);
                }
                else
                {
                    result = (Object)Activator.CreateInstance(type);
                    result.name = name;
                }
            }
            finally
            {
                EngineHost.s_assetDepth--;
            }
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This operation is already done when returned, unlike Unity, where the unload runs
            // over later frames.
            return new AsyncOperation { m_done = true };
        }

        internal static void Reset()
        {
            s_builders.Clear();
            s_prefabs.Clear();
            s_placeholders.Clear();
        }
    }
}
