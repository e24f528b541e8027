// Stand-in for Unity's UnityEngine.Events: callback delegates and runtime-listener events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }

        // Drops every registration of the same method on the same target.
        protected void RemoveCall(Delegate call) => calls.RemoveAll(c => c.Equals(call));

        public void RemoveAllListeners() => calls.Clear();

        // Runs the listeners registered when Invoke began. A listener whose target is a destroyed
        // Object is skipped; a throwing listener is logged and the others still run.
        protected void InvokeCalls(Action<Delegate> run)
        {
            foreach (Delegate call in calls.ToArray())
            {
                if (call.Target is Object owner && owner == null) continue;
                try { run(call); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeCalls(c => ((UnityAction)c)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeCalls(c => ((UnityAction<T0>)c)(arg0));
    }
}
