// Stand-in for UnityEngine: Object (destroyed-equals-null, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                EngineHost.s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored and assets are destroyed like scene objects, while
            // Unity refuses to destroy an asset unless this flag is true.
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyHierarchy();
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                c.DestroyComponent();
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    result.Add(g);
                }
                foreach (Component c in go.m_components)
                {
                    if (c is T tc && !c.m_destroyed)
                    {
                        result.Add(tc);
                    }
                }
            }
            return result.ToArray();
        }

        internal Object ShallowClone()
        {
            return (Object)MemberwiseClone();
        }
    }
}
