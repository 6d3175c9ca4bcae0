// Stand-in for the Unity engine's GameObject: components, activation, tags, messages and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy;
        string m_Tag = "Untagged";

        /// <summary>
        /// Only the name constructor exists here, whereas Unity also offers GameObject() and
        /// GameObject(string, params Type[]).
        /// </summary>
        public GameObject(string name)
        {
            m_Name = name;
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Components.Add(t);
            Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        /// <summary>
        /// Any string is accepted and null becomes "Untagged" in this stub, whereas Unity throws
        /// when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.m_GameObject.activeInHierarchy); } }

        /// <summary>Activation runs Awake/OnEnable (or OnDisable, stopping coroutines) below at once.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component (its [RequireComponent]s first); Awake/OnEnable run at once when the object is active.
        /// A Transform subclass (RectTransform) replaces the Transform, keeping parent, children and local pose.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = AddComponentRaw(componentType);
            Serializer.FillDefaults(c, 0);
            if (c is not Transform) Engine.RefreshComponent(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (type.IsInstanceOfType(old)) return old;
                Transform n = (Transform)Activator.CreateInstance(type, true);
                n.m_GameObject = this;
                old.ReplaceWith(n);
                m_Components[0] = n;
                return n;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) results.Add(t); }

        /// <summary>Depth-first over this object and its children; inactive objects (and what is below them) are skipped unless includeInactive.</summary>
        void Collect(Type type, bool includeInactive, List<Component> results, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) { results.Add(c); if (firstOnly) return; }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                child.m_GameObject.Collect(type, includeInactive, results, firstOnly);
                if (firstOnly && results.Count > 0) return;
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { var l = new List<Component>(); Collect(type, includeInactive, l, true); return l.Count > 0 ? l[0] : null; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            var l = new List<Component>();
            Collect(typeof(T), includeInactive, l, false);
            results.Clear();
            foreach (Component c in l) results.Add((T)(object)c);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            if (!activeInHierarchy) return null;
            for (Transform t = transform; t != null; t = t.m_Parent) { Component c = t.m_GameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }

        /// <summary>Calls the parameterless method with that name (private too) on every MonoBehaviour here.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // Only the overload with options exists here, whereas Unity also has
            // SendMessage(string) and overloads that pass a value to a one-parameter method.
            bool any = false;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                {
                    MethodInfo m = c is MonoBehaviour && !c.m_Destroyed ? Engine.FindMethod(c.GetType(), methodName) : null;
                    if (m != null) { any = true; Engine.Send(c, m, null); }
                }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
