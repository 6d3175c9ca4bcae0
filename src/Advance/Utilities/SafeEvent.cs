using System;
using System.Collections.Generic;
using UnityEngine;

namespace Advance.Utilities
{
    /// <summary>
    /// Listener list behind the SafeEvent forms. Listeners are called in the order they were
    /// added, over a copy of the list, so they may add or remove listeners while it runs. The same
    /// listener may be added twice; Remove and Has compare delegates by equality. A listener whose
    /// object was destroyed is skipped, and one that throws is logged without stopping the rest.
    /// </summary>
    public abstract class SafeEventBase<TListener> where TListener : Delegate
    {
        private readonly List<TListener> _listeners = new List<TListener>();

        public void AddListener(TListener listener)
        {
            if (listener != null)
                _listeners.Add(listener);
        }

        public void RemoveListener(TListener listener)
        {
            _listeners.Remove(listener);
        }

        public bool HasListener(TListener listener)
        {
            return _listeners.Contains(listener);
        }

        protected void Raise(Action<TListener> call)
        {
            foreach (TListener listener in _listeners.ToArray())
            {
                var owner = listener.Target as UnityEngine.Object;
                if (!ReferenceEquals(owner, null) && owner == null)
                    continue;
                try
                {
                    call(listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class SafeEvent : SafeEventBase<Action>
    {
        public void Invoke()
        {
            Raise(listener => listener());
        }
    }

    public class SafeEvent<T> : SafeEventBase<Action<T>>
    {
        public void Invoke(T value)
        {
            Raise(listener => listener(value));
        }
    }

    public class SafeEvent<T1, T2> : SafeEventBase<Action<T1, T2>>
    {
        public void Invoke(T1 value1, T2 value2)
        {
            Raise(listener => listener(value1, value2));
        }
    }
}
