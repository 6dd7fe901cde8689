// Stand-in for UnityEngine: MonoBehaviour and the life-cycle messages sent to it by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_onEnabled;
        internal bool m_started;
        internal bool m_startQueued;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.Stop(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    internal static class LifeCycle
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (!s_methods.TryGetValue(type, out var map))
            {
                map = new Dictionary<string, MethodInfo>();
                s_methods[type] = map;
            }
            if (!map.TryGetValue(name, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                map[name] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null)
            {
                return;
            }
            try
            {
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and OnEnable included, whereas Unity allows only Start and some event messages,
                // not Awake or OnEnable, to run as coroutines.
                if (m.Invoke(b, null) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Refresh(GameObject root)
        {
            if (root.m_isAsset || root.m_destroyed)
            {
                return;
            }
            var all = new List<GameObject>();
            root.Collect(all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        RefreshBehaviour(mb);
                    }
                }
            }
        }

        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.m_destroyed || b.m_gameObject.m_isAsset)
            {
                return;
            }
            if (!b.m_awoken && b.m_gameObject.activeInHierarchy)
            {
                b.m_awoken = true;
                Send(b, "Awake");
            }
            bool active = b.m_gameObject.activeInHierarchy;
            bool should = active && b.m_enabled && !b.m_destroyed;
            if (should && !b.m_onEnabled)
            {
                b.m_onEnabled = true;
                if (!b.m_startQueued)
                {
                    b.m_startQueued = true;
                    EngineHost.s_pendingStart.Add(b);
                }
                Send(b, "OnEnable");
            }
            else if (!should && b.m_onEnabled)
            {
                b.m_onEnabled = false;
                Send(b, "OnDisable");
            }
            if (!active)
            {
                CoroutineRunner.Stop(b, null);
            }
        }
    }
}
