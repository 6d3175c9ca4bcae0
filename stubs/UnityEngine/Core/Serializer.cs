// Stand-in for the Unity engine's serializer as scripts see it: serialized fields are never left null
// (strings "", empty lists/arrays, new [Serializable] objects), and Instantiate copies an object hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] f)) return f;
            var l = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) && IsSerializable(fi.FieldType))
                        l.Add(fi);
            return s_Fields[type] = l.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsContainer(Type t) { return t.IsArray || IsList(t); }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsContainer(t.GetElementType()) && IsSerializable(t.GetElementType());
            if (IsList(t)) return !IsContainer(t.GetGenericArguments()[0]) && IsSerializable(t.GetGenericArguments()[0]);
            return IsSerializableObject(t);
        }

        /// <summary>A [Serializable] class or struct of the game or the engine (not a library collection, delegate or generic).</summary>
        static bool IsSerializableObject(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !t.IsPrimitive && !t.IsEnum;
        }

        static object Create(Type t) { return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t); }

        /// <summary>Replaces null serialized strings, lists, arrays and [Serializable] objects of o (recursively) as the serializer does.</summary>
        internal static void FillDefaults(object o, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly) continue;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (depth < MaxDepth) v = Create(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (v is IList list)
                {
                    Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    if (IsSerializableObject(e))
                        for (int i = 0; i < list.Count; i++)
                        {
                            object item = list[i] ?? (depth < MaxDepth ? Create(e) : null);
                            if (item == null) continue;
                            FillDefaults(item, depth + 1);
                            list[i] = item;
                        }
                }
                else if (v is not string && IsSerializableObject(t))
                {
                    FillDefaults(v, depth + 1);
                    if (t.IsValueType) f.SetValue(o, v);
                }
            }
        }

        /// <summary>Copies the serialized fields of src into dst (same type), deep-copying containers and [Serializable] objects.</summary>
        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), remap, depth));
        }

        static object Copy(object v, Func<Object, Object> remap, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return remap(o);
                case string: return v;
                case Array a:
                {
                    Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), remap, depth), i);
                    return n;
                }
                case IList l when IsList(v.GetType()):
                {
                    IList n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) n.Add(Copy(item, remap, depth));
                    return n;
                }
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > MaxDepth || !IsSerializableObject(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            object c = t.IsValueType ? v : Create(t);
            CopyFields(v, c, remap, depth + 1);
            return c;
        }

        /// <summary>
        /// Unity's Instantiate: a new GameObject per object of the original's hierarchy and a new component per component,
        /// each component's serialized fields copied (engine components keep their state in [SerializeField] fields),
        /// with references into the hierarchy pointed at the copies;
        /// name + "(Clone)", a root (a dormant original, i.e. a prefab, keeps its local pose; a live one its world
        /// pose); then Awake/OnEnable at once when active. Assets are shallow copies (CloneAsset).
        /// </summary>
        internal static Object Instantiate(Object original, (Vector3 Pos, Quaternion Rot)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { Object a = original.CloneAsset(); a.m_Name = original.m_Name + "(Clone)"; return a; }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            Engine.s_Suspend++;
            try
            {
                root = CloneTree(src, map);
                Func<Object, Object> remap = o => map.TryGetValue(o, out Object c) ? c : o;
                foreach (var pair in map)
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, remap, 0);
                        FillDefaults(pair.Value, 0);
                    }
                root.m_Name = src.m_Name + "(Clone)";
                Transform t = root.transform, st = src.transform;
                if (src.activeInHierarchy)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                    t.localScale = st.lossyScale;
                }
                if (pose.HasValue) { t.position = pose.Value.Pos; t.rotation = pose.Value.Rot; }
            }
            finally { Engine.s_Suspend--; }
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name) { tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
                if (!c.m_Destroyed) map[c] = go.AddComponentRaw(c.GetType());
            foreach (Transform child in src.transform.m_Children)
                CloneTree(child.m_GameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }
    }
}
