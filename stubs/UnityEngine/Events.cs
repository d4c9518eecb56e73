// Stand-in for the Unity engine, which is not rebuilt here: UnityEvent and UnityAction.
// For Instantiate: internal UnityEventBase CopyRemapped(Func<object, object> remap) — copy of the event (same type) whose listeners bound to an object are rebound to remap(target).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners wired while a scene is built stand for the ones a scene file holds: RemoveAllListeners keeps them.
        List<Delegate> calls = new List<Delegate>();
        int kept;

        protected void AddCall(Delegate d)
        {
            if (d == null) return;
            Delegate[] list = d.GetInvocationList();
            if (!Host.Building) { calls.AddRange(list); return; }
            calls.InsertRange(kept, list);
            kept += list.Length;
        }

        protected Delegate[] Calls => calls.FindAll(c => !(c.Target is Object o) || o != null).ToArray();
        public void RemoveAllListeners() { calls.RemoveRange(kept, calls.Count - kept); }

        internal UnityEventBase CopyRemapped(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>();
            foreach (Delegate d in calls)
            {
                object t = d.Target == null ? null : remap(d.Target);
                copy.calls.Add(t != null && !ReferenceEquals(t, d.Target) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction a in Calls) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls) a(arg0); }
    }
}
