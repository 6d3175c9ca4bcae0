// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent.
// Runtime listeners (added in code) are not serialized, so like Unity a clone's event starts without them.
// Persistent listeners (what the inspector wires; here added by UnityEngine.StandIn.UnityEventTools) are
// serialized: Instantiate copies them, pointing a target inside the copied hierarchy at its copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A persistent call: a public method of target by name, given the event's arguments or a fixed string.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        /// <summary>0: the event's arguments; 1: stringArgument.</summary>
        public int mode;
        public string stringArgument;

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            object[] callArgs = mode == 0 ? args : new object[] { stringArgument };
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == callArgs.Length);
            if (method == null) { Debug.LogError("Missing method " + methodName + " on " + target.name); return; }
            method.Invoke(target, callArgs);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Calls;
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Runs the persistent calls (first, as Unity does) with the event's arguments.</summary>
        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                (m_Calls ??= new List<Delegate>()).Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls?.RemoveAll(c => c.Equals(call));
        }

        /// <summary>A copy of the listeners, so listeners may add or remove listeners while invoked.</summary>
        protected Delegate[] Calls()
        {
            return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.Events;

    /// <summary>Stand-in for the editor's UnityEventTools: wires a persistent listener, as the inspector does
    /// in a scene or prefab file. The delegate's target must be a UnityEngine.Object and its method public.</summary>
    public static class UnityEventTools
    {
        static PersistentCall Add(UnityEventBase e, Delegate call, int mode)
        {
            var p = new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, mode = mode };
            e.m_PersistentCalls.Add(p);
            return p;
        }

        public static void AddPersistentListener(UnityEvent e, UnityAction call) { Add(e, call, 0); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> e, UnityAction<T0> call) { Add(e, call, 0); }
        public static void AddStringPersistentListener(UnityEventBase e, UnityAction<string> call, string argument) { Add(e, call, 1).stringArgument = argument; }
    }
}
