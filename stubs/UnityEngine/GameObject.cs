// Stand-in for UnityEngine: GameObject (components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_dontDestroy;
        private Transform m_transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = EngineHost.s_assetDepth > 0;
            m_transform = new RectTransform();
            Attach(m_transform);
            if (!m_isAsset)
            {
                EngineHost.s_objects.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            LifeCycle.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.m_parent;
                    i--;
                }
                if (i < 0 && (!rooted || t == null))
                {
                    return go;
                }
            }
            return null;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!m_isAsset && c is MonoBehaviour mb)
            {
                EngineHost.s_behaviours.Add(mb);
                LifeCycle.RefreshBehaviour(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return default(T);
        }

        internal void DestroyHierarchy()
        {
            if (m_destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            var all = new List<GameObject>();
            Collect(all);
            if (wasActive && !m_isAsset)
            {
                m_activeSelf = false;
                LifeCycle.Refresh(this);
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.m_awoken && !go.m_isAsset)
                    {
                        LifeCycle.Send(mb, "OnDestroy");
                    }
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
                EngineHost.s_objects.Remove(go);
            }
            EngineHost.s_behaviours.RemoveAll(b => b.m_destroyed);
            m_transform.SetParentRaw(null);
        }

        internal void Collect(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.Collect(all);
            }
        }
    }
}
