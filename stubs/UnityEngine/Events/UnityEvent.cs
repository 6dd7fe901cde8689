// Stand-in for UnityEngine.Events: the UnityAction delegate and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Listeners are called in the order added; one added or removed during Invoke takes effect next time.
    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_calls.RemoveAll(c => c.Equals(call));
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToArray())
            {
                call();
            }
        }
    }
}
