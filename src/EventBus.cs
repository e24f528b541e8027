/*
 * Routes game events to handlers kept in a static map from GameEvent to a list. Broadcast calls
 * each handler whose delegate type matches the call, so a UnityAction<int> is reached only by
 * Broadcast<int>, and handlers of any other type are skipped silently.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventBus
{
    private static readonly Dictionary<GameEvent, List<Delegate>> listeners = new Dictionary<GameEvent, List<Delegate>>();

    public static void AddListener(GameEvent e, UnityAction handler)
    {
        Add(e, handler);
    }

    public static void AddListener<T>(GameEvent e, UnityAction<T> handler)
    {
        Add(e, handler);
    }

    public static void RemoveListener(GameEvent e, UnityAction handler)
    {
        Remove(e, handler);
    }

    public static void RemoveListener<T>(GameEvent e, UnityAction<T> handler)
    {
        Remove(e, handler);
    }

    public static void Broadcast(GameEvent e)
    {
        if (!listeners.TryGetValue(e, out List<Delegate> list)) return;
        // This iterates a copy, so a handler may add or remove listeners during the broadcast; a
        // handler that throws stops the rest.
        foreach (Delegate handler in list.ToArray())
        {
            (handler as UnityAction)?.Invoke();
        }
    }

    public static void Broadcast<T>(GameEvent e, T arg)
    {
        if (!listeners.TryGetValue(e, out List<Delegate> list)) return;
        foreach (Delegate handler in list.ToArray())
        {
            (handler as UnityAction<T>)?.Invoke(arg);
        }
    }

    private static void Add(GameEvent e, Delegate handler)
    {
        if (!listeners.TryGetValue(e, out List<Delegate> list))
        {
            list = new List<Delegate>();
            listeners[e] = list;
        }

        // The same handler added twice is called twice; Remove takes off one copy.
        list.Add(handler);
    }

    private static void Remove(GameEvent e, Delegate handler)
    {
        if (listeners.TryGetValue(e, out List<Delegate> list))
        {
            list.Remove(handler);
        }
    }
}
