// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (outline-wired) and runtime listeners.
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
        // Calls wired as in the inspector (the outline's "->"); each gets the event's argument (null for UnityEvent).
        internal List<Action<object>> persistentCalls = new List<Action<object>>();
        // Calls added by AddListener.
        [NonSerialized] internal List<Delegate> runtimeCalls = new List<Delegate>();

        internal void AddPersistentCall(Action<object> call) { persistentCalls.Add(call); }
        public void RemoveAllListeners() { runtimeCalls.Clear(); }
        protected void AddCall(Delegate d) { if (d != null) runtimeCalls.Add(d); }
        protected void RemoveCall(Delegate d) { runtimeCalls.Remove(d); }

        // Persistent calls first, then runtime listeners; a listener added during the call runs next time.
        protected Delegate[] Fire(object arg)
        {
            foreach (var c in persistentCalls.ToArray()) c(arg);
            return runtimeCalls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var d in Fire(null)) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (var d in Fire(arg0)) ((UnityAction<T0>)d)(arg0); }
    }
}
