// Stand-in for the Unity engine's object model: Object (fake null for destroyed objects, Instantiate,
// Destroy, FindObjectsOfType), Component and Behaviour. Lifecycle and cloning live in Engine.cs and Serializer.cs.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceId = --s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceId; }
        public override int GetHashCode() { return m_InstanceId; }
        public override bool Equals(object other) { return other == null ? m_Destroyed : ReferenceEquals(this, other); }
        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return o is null || o.m_Destroyed; }
        public static bool operator ==(Object x, Object y) { bool xn = IsNull(x), yn = IsNull(y); return xn || yn ? xn && yn : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        /// <summary>Copy of an asset (not a GameObject or Component) for Instantiate.</summary>
        internal virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.m_Destroyed = false; o.m_InstanceId = --s_NextId; return o; }

        public static Object Instantiate(Object original) { return Serializer.Instantiate(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Serializer.Instantiate(original, (position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        /// <summary>Destroys the object at the end of the frame (or t seconds of game time later).</summary>
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.s_PendingDestroy.Add((obj, Time.time + t)); }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.m_DontDestroy = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
        public static Object FindObjectOfType(Type type) { List<Object> all = Engine.FindAll(type, true); return all.Count > 0 ? all[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Running, m_Started;
        Engine.ScriptInfo m_Info;
        internal Engine.ScriptInfo Info { get { return m_Info ??= Engine.GetInfo(GetType()); } }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        /// <summary>True when callbacks (OnEnable, Update...) may run: always for components without an enabled switch.</summary>
        internal virtual bool IsEnabledFlag { get { return true; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_GameObject.GetComponentsInChildren(results); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Disabled behaviours get no Start, Update or LateUpdate; switching calls OnEnable / OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Engine.RefreshComponent(this); }
        }

        internal override bool IsEnabledFlag { get { return m_Enabled; } }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
