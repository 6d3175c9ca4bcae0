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
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>A persistent call: a public method of target by name, given the event's arguments or one fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        /// <summary>0: the event's arguments; 1 string, 2 int, 3 float, 4 bool, 5 Object: the fixed argument.</summary>
        public int mode;
        public string stringArgument;
        public int intArgument;
        public float floatArgument;
        public bool boolArgument;
        public Object objectArgument;

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            object[] callArgs = mode switch { 0 => args, 1 => new object[] { stringArgument }, 2 => new object[] { intArgument },
                3 => new object[] { floatArgument }, 4 => new object[] { boolArgument }, _ => new object[] { objectArgument } };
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

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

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

        public void RemoveAllListeners()
        {
            m_Calls?.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistent(arg0, arg1, arg2); foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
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
        public static void AddIntPersistentListener(UnityEventBase e, UnityAction<int> call, int argument) { Add(e, call, 2).intArgument = argument; }
        public static void AddFloatPersistentListener(UnityEventBase e, UnityAction<float> call, float argument) { Add(e, call, 3).floatArgument = argument; }
        public static void AddBoolPersistentListener(UnityEventBase e, UnityAction<bool> call, bool argument) { Add(e, call, 4).boolArgument = argument; }
        public static void AddObjectPersistentListener<T>(UnityEventBase e, UnityAction<T> call, T argument) where T : Object { Add(e, call, 5).objectArgument = argument; }
    }
}
