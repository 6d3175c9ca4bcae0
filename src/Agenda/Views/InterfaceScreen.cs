/*
 * Gives every stacked screen four lifecycle coroutines, Open, Show, Hide and Close, whose base
 * versions just fire the matching event, along with helpers that animate the ShowableElement
 * children cached in Awake. Interface runs these coroutines and listens to OnShow and OnClose to
 * release its transition lock, so an override must still invoke those events or the lock stays
 * held. The two extension classes let a List serve as a stack with its top at the end, and as a
 * queue with its front at index 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Timing;
using UnityEngine;

namespace Agenda.Views
{
    public abstract class InterfaceScreen : MonoBehaviour
    {
        public SafeEvent<InterfaceScreen> OnShow = new SafeEvent<InterfaceScreen>();
        public SafeEvent<InterfaceScreen> OnHide = new SafeEvent<InterfaceScreen>();
        public SafeEvent<InterfaceScreen> OnOpen = new SafeEvent<InterfaceScreen>();
        public SafeEvent<InterfaceScreen> OnClose = new SafeEvent<InterfaceScreen>();
        public SafeEvent<InterfaceScreen> OnCloseStarted = new SafeEvent<InterfaceScreen>();

        public TimeScale ShowTimeScale;

        private ShowableElement[] _showableElements;

        public virtual void Awake()
        {
            // Without includeInactive, GetComponentsInChildren skips elements under objects
            // inactive at Awake, so these helpers never animate those elements.
            _showableElements = GetComponentsInChildren<ShowableElement>();
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {

        }

        /// <summary>
        /// Interface calls this every frame for each stacked screen, hidden ones too, unlike
        /// Update, which Unity calls only while the component is enabled and active.
        /// </summary>
        public virtual void InterfaceUpdate()
        {
            
        }

        public void ShowElementsTimed()
        {
            // Each helper touches only elements that are active in the hierarchy at the time of
            // the call.
            for (int i = 0; i < _showableElements.Length; i++)
            {
                if (_showableElements[i].gameObject.activeInHierarchy)
                {
                    _showableElements[i].ShowTimed();
                }
            }
        }

        public void HideElementsTimed()
        {
            for (int i = 0; i < _showableElements.Length; i++)
            {
                if (_showableElements[i].gameObject.activeInHierarchy)
                {
                    _showableElements[i].HideTimed();
                }
            }
        }

        public void ShowElementsInstant()
        {
            for (int i = 0; i < _showableElements.Length; i++)
            {
                if (_showableElements[i].gameObject.activeInHierarchy)
                {
                    _showableElements[i].ShowInstant();
                }
            }
        }

        public void HideElementsInstant()
        {
            for (int i = 0; i < _showableElements.Length; i++)
            {
                if (_showableElements[i].gameObject.activeInHierarchy)
                {
                    _showableElements[i].HideInstant();
                }
            }
        }

        public virtual IEnumerator Open()
        {
            OnOpen.Invoke(this);
            yield break;
        }

        public virtual IEnumerator Show()
        {
            OnShow.Invoke(this);
            yield break;
        }

        public virtual IEnumerator Hide()
        {
            OnHide.Invoke(this);
            yield break;
        }

        public virtual IEnumerator Close()
        {
            OnClose.Invoke(this);
            yield break;
        }
    }

    public static class ListExtensionToStack
    {
        public static T Peek<T>(this List<T> l)
        {
            // Peek and Pop throw ArgumentException on a null or empty list instead of returning a
            // default value.
            if (l == null || l.Count == 0)
            {
                throw new ArgumentException("Trying to access the last element of null or empty stack");
            }

            return l[l.Count - 1];
        }

        public static void Push<T>(this List<T> l, T item)
        {
            l.Add(item);
        }

        public static T Pop<T>(this List<T> l)
        {
            if (l == null || l.Count == 0)
            {
                throw new ArgumentException("Trying to pop from empty or null stack");
            }

            // The last element is the top, so removing it shifts nothing.
            int lastIndex = l.Count - 1;

            T returned = l[lastIndex];
            l.RemoveAt(lastIndex);
            return returned;
        }
    }

    public static class ListExtensionToQueue
    {
        public static T Dequeue<T>(this List<T> l)
        {
            if (l == null || l.Count == 0)
            {
                throw new ArgumentException("Trying to access the last element of null or empty queue");
            }

            // RemoveAt(0) shifts every remaining element down one place, so the cost grows with
            // the length of the queue.
            T retVal = l[0];
            l.RemoveAt(0);
            return retVal;
        }

        public static void Enqueue<T>(this List<T> l, T t)
        {
            l.Add(t);
        }
    }
}
