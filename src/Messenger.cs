/*
 * Keeps one multicast delegate per message name. AddListener combines a listener onto it,
 * RemoveListener detaches it, and Broadcast invokes it. Messenger<T> does the same for
 * one-argument listeners, and each closed T has its own static dictionary. So the same name used
 * with Messenger and with Messenger<int> is two separate channels.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named messages: Broadcast calls every listener of that name; a name with no listener is no error.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Action> listeners = new Dictionary<string, Action>();

    public static void AddListener(string name, Action listener)
    {
        listeners.TryGetValue(name, out Action current);
        // current is null for a new name, and null + listener is just listener. Adding the same
        // listener twice makes it run twice per broadcast.
        listeners[name] = current + listener;
    }

    public static void RemoveListener(string name, Action listener)
    {
        if (listeners.TryGetValue(name, out Action current))
        {
            // Removing the last listener stores null under the name, which is why Broadcast
            // invokes with ?.; removing one never added leaves the delegate unchanged.
            listeners[name] = current - listener;
        }
    }

    public static void Broadcast(string name)
    {
        if (listeners.TryGetValue(name, out Action current))
        {
            current?.Invoke();
        }
    }
}

public static class Messenger<T>
{
    static readonly Dictionary<string, Action<T>> listeners = new Dictionary<string, Action<T>>();

    public static void AddListener(string name, Action<T> listener)
    {
        listeners.TryGetValue(name, out Action<T> current);
        listeners[name] = current + listener;
    }

    public static void RemoveListener(string name, Action<T> listener)
    {
        if (listeners.TryGetValue(name, out Action<T> current))
        {
            listeners[name] = current - listener;
        }
    }

    public static void Broadcast(string name, T arg)
    {
        if (listeners.TryGetValue(name, out Action<T> current))
        {
            current?.Invoke(arg);
        }
    }
}
