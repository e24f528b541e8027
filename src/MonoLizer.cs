/*
 * Gives plain classes per-frame updates and coroutines through a hidden component. The MonoLizer
 * constructor creates a GameObject with the private _MonoLizer behaviour, which keeps itself
 * across scene loads from its Start. Update callbacks are added to that behaviour's event and
 * coroutines run on it. The demo component registers an update method and starts a delay coroutine
 * this way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

internal class DelayedTask
{
    public void Update()
    {

    }

    public IEnumerator CreateDelay()
    {
        // Waits two seconds and then ends without further work.
        yield return new WaitForSeconds(2f);
    }
}

internal class MonoLizerDemo : MonoBehaviour
{
    void Start()
    {
        var task = new DelayedTask();
        MonoLizer.Instance.AddUpdateCallback(task.Update);
        MonoLizer.Instance.StartRoutine(task.CreateDelay());
    }
}

public class MonoLizer : Singleton<MonoLizer>
{
    private _MonoLizer runner;

    public MonoLizer()
    {
        GameObject m = new GameObject("MonoLizer");
        runner = m.AddComponent<_MonoLizer>();
    }

    public void AddUpdateCallback(UnityAction callback)
    {
        runner.AddHandler(callback);
    }

    public void RemoveUpdateCallback(UnityAction callback)
    {
        runner.RemoveHandler(callback);
    }

    public Coroutine StartRoutine(IEnumerator routine)
    {
        return runner.StartCoroutine(routine);
    }
    public Coroutine StartEnumeratorRoutine(IEnumerator routine)
    {
        return runner.StartCoroutine(routine);
    }
    /// <summary>
    /// Unity looks the name up on the hidden behaviour, so it must name a coroutine method of
    /// _MonoLizer.
    /// </summary>
    public Coroutine StartNamedRoutine(string methodName)
    {
        return runner.StartCoroutine(methodName);
    }

    private class _MonoLizer : MonoBehaviour
    {
        /// <summary>
        /// Adding the same handler twice makes it run twice per frame, and each removal takes out
        /// one copy.
        /// </summary>
        private event UnityAction updateEvent;

        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            updateEvent?.Invoke();
        }

        public void AddHandler(UnityAction handler)
        {
            updateEvent += handler;
        }

        public void RemoveHandler(UnityAction handler)
        {
            updateEvent -= handler;
        }
    }
}
