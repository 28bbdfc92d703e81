/*
 * Keeps one combined delegate per event name: listeners are merged with Delegate.Combine and taken
 * out with Delegate.Remove. Broadcast runs the delegate only when it casts to the Action type of
 * the call, so an unknown name or a mismatched argument signature does nothing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Delegate> m_events = new Dictionary<string, Delegate>();

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Action<T, U> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public static void Broadcast<T>(string eventType, T arg)
    {
        Delegate d;
        m_events.TryGetValue(eventType, out d);
        Action<T> handler = d as Action<T>;
        if (handler != null)
            handler(arg);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Delegate d;
        m_events.TryGetValue(eventType, out d);
        Action<T, U> handler = d as Action<T, U>;
        if (handler != null)
            handler(arg1, arg2);
    }

    static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        m_events.TryGetValue(eventType, out d);
        // With no entry, d is null and Combine returns handler alone.
        m_events[eventType] = Delegate.Combine(d, handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        // Removing the last handler leaves the name mapped to null, which Broadcast skips.
        if (m_events.TryGetValue(eventType, out d))
            m_events[eventType] = Delegate.Remove(d, handler);
    }
}
