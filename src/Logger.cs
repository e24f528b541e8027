/*
 * Wraps Unity's Debug logging so that calls, and the evaluation of their arguments, are left out
 * unless the calling code defines EnableMyLogger; Invoke and InvokeWith have no such condition and
 * always run the given action.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public static class Logger
{
    [Conditional("EnableMyLogger")]
    public static void Log(object message, UnityEngine.Object context = null)
    {
        Debug.Log(message, context);
    }

    [Conditional("EnableMyLogger")]
    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
        Debug.LogWarning(message, context);
    }

    [Conditional("EnableMyLogger")]
    public static void LogError(object message, UnityEngine.Object context = null)
    {
        Debug.LogError(message, context);
    }

    public static void Invoke(UnityAction action)
    {
        action();
    }
    public static void InvokeWith<T>(UnityAction<T> action, T arg)
    {
        action(arg);
    }
}
