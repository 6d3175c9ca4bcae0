// Stand-in for the Unity engine's MonoBehaviour: coroutines (with the yield instructions) and Invoke by name.
// The frame loop that resumes them is Engine.Step.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes the coroutine once this many seconds of game (scaled) time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: its iterator, owner and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, GameTime, EndOfFrame, Routine }
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine m_Waiter;
        internal Coroutine() { }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now; stops when this object is destroyed or deactivated.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = this, m_Routine = routine };
            Engine.s_Coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }

        /// <summary>Starts the parameterless method (private and overridden ones too) with that name; StopCoroutine(methodName) stops it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception ex) { Debug.LogException(ex, this); return null; }
            Coroutine co = StartCoroutine(e);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.m_Owner == this && c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(c => c.m_Owner == this); }

        /// <summary>Calls the method (private too) with that name after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { Engine.s_Invokes.Add(new Engine.InvokeEntry { Owner = this, Method = methodName, Time = Time.time + time, Frame = Engine.FrameStamp }); }
        public void CancelInvoke(string methodName) { Engine.s_Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName); }
    }
}
