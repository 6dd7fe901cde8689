using System;
using System.Collections.Generic;

/// <summary>
/// Named events: listeners added for a name are called, in the order added, when it is
/// dispatched.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Action> m_events = new Dictionary<string, Action>();

    public static void AddListener(string eventName, Action handler)
    {
        Action handlers;
        m_events.TryGetValue(eventName, out handlers);
        m_events[eventName] = handlers + handler;
    }

    public static void RemoveListener(string eventName, Action handler)
    {
        Action handlers;
        if (m_events.TryGetValue(eventName, out handlers))
        {
            m_events[eventName] = handlers - handler;
        }
    }

    public static void DispatchEvent(string eventName)
    {
        Action handlers;
        if (m_events.TryGetValue(eventName, out handlers) && handlers != null)
        {
            handlers();
        }
    }
}
