// Stand-in for UnityEngine: Component and Behaviour.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject == null ? null : m_gameObject.transform; }
        }

        internal override string GetName()
        {
            return m_gameObject == null ? base.GetName() : m_gameObject.name;
        }

        internal override void SetName(string value)
        {
            if (m_gameObject == null)
            {
                base.SetName(value);
            }
            else
            {
                m_gameObject.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        internal void DestroyComponent()
        {
            if (this is Behaviour b)
            {
                b.m_enabled = false;
                if (this is MonoBehaviour mb)
                {
                    LifeCycle.RefreshBehaviour(mb);
                    CoroutineRunner.Stop(mb, null);
                    if (mb.m_awoken && !m_gameObject.m_isAsset)
                    {
                        LifeCycle.Send(mb, "OnDestroy");
                    }
                    EngineHost.s_behaviours.Remove(mb);
                }
            }
            m_gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour mb && m_gameObject != null && !m_gameObject.m_isAsset)
                {
                    LifeCycle.RefreshBehaviour(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }
}
