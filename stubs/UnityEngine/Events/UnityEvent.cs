// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // Listeners are called in the order added; one added or removed during Invoke takes effect next time.
    public abstract class UnityEventBase
    {
        internal List<System.Delegate> m_calls = new List<System.Delegate>();

        protected void Add(System.Delegate call)
        {
            m_calls.Add(call);
        }

        protected void Remove(System.Delegate call)
        {
            m_calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        protected System.Delegate[] Calls()
        {
            return m_calls.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (System.Delegate call in Calls())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
