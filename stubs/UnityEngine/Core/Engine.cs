// Stand-in for the Unity engine's player loop: the host API (Engine, BuildSettings) and the lifecycle
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationQuit)
// sent by reflection to the most derived method of any access level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>The scene registry: builders in build order (index = registration order).</summary>
    public static class BuildSettings
    {
        internal static readonly List<(string Name, Action Build)> s_Scenes = new List<(string, Action)>();
        public static void AddScene(string name, Action build) { s_Scenes.Add((name, build)); }
        public static void Clear() { s_Scenes.Clear(); }
        internal static int IndexOf(string name) { return s_Scenes.FindIndex(s => s.Name == name); }
    }

    /// <summary>
    /// The host's handle on the engine stand-in. One frame (Step) runs, in this order: input edges set since the
    /// last frame become visible; Start of every enabled behaviour not yet started (creation order); Update;
    /// coroutines waiting for the next frame or for game time; due Invokes; LateUpdate;
    /// WaitForEndOfFrame coroutines; due deferred Destroys; a pending scene load (destroy what is not
    /// DontDestroyOnLoad, run the builder, Awake/OnEnable of the new objects, OnLevelWasLoaded to every live behaviour
    /// except on the first load); a pending Application.Quit; then time advances by 1/30 s and one-frame input
    /// (key/button edges, scroll) is cleared.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Where Debug.Log* lines and the speaker's lines go.</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        /// <summary>Set once Application.Quit has run (OnApplicationQuit, then every object destroyed); Step does nothing after.</summary>
        public static bool QuitRequested { get; private set; }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Scripted = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<(Object Obj, float Time)> s_PendingDestroy = new List<(Object, float)>();
        internal static int s_Suspend, s_PendingScene = -1, s_LoadedLevel = -1;
        static bool s_InFrame, s_QuitPending;

        internal sealed class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public int Frame; }

        internal sealed class ScriptInfo
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded, OnApplicationQuit;
            public bool PerFrame;
        }
        static readonly Dictionary<Type, ScriptInfo> s_Info = new Dictionary<Type, ScriptInfo>();

        /// <summary>Destroys every object without callbacks, clears the scene registry, input, time, pending work and the
        /// stand-in's static state, and reloads PlayerPrefs from the current persistentDataPath.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear(); s_Scripted.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingDestroy.Clear();
            s_Suspend = 0; s_PendingScene = -1; s_LoadedLevel = -1; s_InFrame = s_QuitPending = false; QuitRequested = false;
            BuildSettings.Clear();
            Time.Reset(); InputDevice.Reset(); Random.Reset(); Resources.Reset(); Camera.s_All.Clear(); Cursor.Reset();
            PlayerPrefs.Load();
        }

        /// <summary>Runs one frame (see the class comment for the order).</summary>
        public static void Step()
        {
            if (QuitRequested) return;
            s_InFrame = true;
            try
            {
                InputDevice.BeginFrame();
                foreach (Component c in s_Scripted.ToArray())
                    if (c.m_Running && !c.m_Started && !c.m_Destroyed) { c.m_Started = true; if (c.Info.Start != null) Send(c, c.Info.Start, null); }
                foreach (Component c in s_Scripted.ToArray())
                    if (c.m_Running && c.m_Started && !c.m_Destroyed && c.Info.Update != null) Send(c, c.Info.Update, null);
                ResumeCoroutines(false);
                RunInvokes();
                foreach (Component c in s_Scripted.ToArray())
                    if (c.m_Running && c.m_Started && !c.m_Destroyed && c.Info.LateUpdate != null) Send(c, c.Info.LateUpdate, null);
                ResumeCoroutines(true);
                var due = s_PendingDestroy.FindAll(p => p.Time <= Time.time + 1e-4f);
                s_PendingDestroy.RemoveAll(p => p.Time <= Time.time + 1e-4f);
                foreach (var p in due) DestroyNow(p.Obj);
                if (s_PendingScene >= 0) { int i = s_PendingScene; s_PendingScene = -1; LoadNow(i); }
            }
            finally { s_InFrame = false; }
            if (s_QuitPending) DoQuit();
            Time.Advance();
            InputDevice.EndFrame();
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Scripted.RemoveAll(c => c.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            Camera.s_All.RemoveAll(c => c.m_Destroyed);
        }

        /// <summary>Runs frames until that much unscaled time has passed (30 frames a second), or the game quit.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(seconds > 0f ? 1 : 0, (int)Math.Ceiling(seconds / FrameTime - 1e-3));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>The frame a yield or Invoke made now belongs to (between frames: the one just run).</summary>
        internal static int FrameStamp { get { return s_InFrame ? Time.frameCount : Time.frameCount - 1; } }

        internal static List<Object> FindAll(Type type, bool firstOnly = false)
        {
            var r = new List<Object>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                else foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
                if (firstOnly && r.Count > 0) break;
            }
            return r;
        }

        // ---- lifecycle ----

        internal static ScriptInfo GetInfo(Type t)
        {
            if (s_Info.TryGetValue(t, out ScriptInfo i)) return i;
            i = new ScriptInfo
            {
                Awake = FindMethod(t, "Awake"), OnEnable = FindMethod(t, "OnEnable"), Start = FindMethod(t, "Start"),
                Update = FindMethod(t, "Update"), LateUpdate = FindMethod(t, "LateUpdate"), OnDisable = FindMethod(t, "OnDisable"),
                OnDestroy = FindMethod(t, "OnDestroy"), OnApplicationQuit = FindMethod(t, "OnApplicationQuit"),
                OnLevelWasLoaded = FindMethod(t, "OnLevelWasLoaded", ps => ps.Length == 1 && ps[0].ParameterType == typeof(int)) ?? FindMethod(t, "OnLevelWasLoaded"),
            };
            i.PerFrame = i.Start != null || i.Update != null || i.LateUpdate != null;
            return s_Info[t] = i;
        }

        /// <summary>The most derived instance method of that name (any access) whose parameters are accepted.</summary>
        internal static MethodInfo FindMethod(Type t, string name, Func<ParameterInfo[], bool> accept)
        {
            for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && accept(m.GetParameters())) return m;
            return null;
        }

        /// <summary>The most derived parameterless method of that name (as messages, SendMessage, Invoke and StartCoroutine(string) call them).</summary>
        internal static MethodInfo FindMethod(Type t, string name) { return FindMethod(t, name, ps => ps.Length == 0); }

        /// <summary>Calls m on c; an exception is logged and does not stop the frame; an IEnumerator result becomes a coroutine.</summary>
        internal static void Send(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex, c); }
        }

        internal static void Register(Component c)
        {
            if (c.Info.PerFrame) s_Scripted.Add(c);
            if (c is Camera cam) Camera.s_All.Add(cam);
        }

        /// <summary>Brings every component below go in line with its activation: Awake the first time it is active in the
        /// hierarchy, OnEnable/OnDisable as it starts or stops running; coroutines stop when an object is deactivated.
        /// Nothing happens while suspended (a scene being built, a clone being assembled).</summary>
        internal static void Refresh(GameObject go)
        {
            if (s_Suspend > 0 || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
            if (!go.activeInHierarchy) StopCoroutines(co => co.m_Owner.m_GameObject == go);
            foreach (Transform t in go.transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        internal static void RefreshComponent(Component c)
        {
            if (s_Suspend > 0 || c.m_Destroyed || c.m_GameObject == null) return;
            GameObject go = c.m_GameObject;
            if (go.activeInHierarchy)
            {
                if (!c.m_Awoken)
                {
                    c.m_Awoken = true;
                    if (c.Info.Awake != null) Send(c, c.Info.Awake, null);
                    if (c.m_Destroyed || !go.activeInHierarchy) return;
                }
                if (!c.m_Running && c.IsEnabledFlag) { c.m_Running = true; if (c.Info.OnEnable != null) Send(c, c.Info.OnEnable, null); }
                else if (c.m_Running && !c.IsEnabledFlag) { c.m_Running = false; if (c.Info.OnDisable != null) Send(c, c.Info.OnDisable, null); }
            }
            else if (c.m_Running) { c.m_Running = false; if (c.Info.OnDisable != null) Send(c, c.Info.OnDisable, null); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go) DestroyTree(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) { Teardown(c); c.m_GameObject.m_Components.Remove(c); }
            else o.m_Destroyed = true;
        }

        /// <summary>OnDisable for everything running below root, then OnDestroy for everything awoken; then all is null.</summary>
        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            void Gather(GameObject g) { all.Add(g); foreach (Transform t in g.transform.m_Children) Gather(t.m_GameObject); }
            Gather(root);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Running && !c.m_Destroyed) { c.m_Running = false; if (c.Info.OnDisable != null) Send(c, c.Info.OnDisable, null); }
            foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) Teardown(c);
            foreach (GameObject g in all) g.m_Destroyed = true;
            root.transform.SetParentRaw(null);
        }

        static void Teardown(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Running) { c.m_Running = false; if (c.Info.OnDisable != null) Send(c, c.Info.OnDisable, null); }
            if (c.m_Awoken && c.Info.OnDestroy != null) Send(c, c.Info.OnDestroy, null);
            c.m_Destroyed = true;
            StopCoroutines(co => co.m_Owner == (object)c);
            s_Invokes.RemoveAll(i => i.Owner == (object)c);
        }

        // ---- scenes and quitting ----

        internal static string LoadedLevelName { get { return s_LoadedLevel >= 0 && s_LoadedLevel < BuildSettings.s_Scenes.Count ? BuildSettings.s_Scenes[s_LoadedLevel].Name : ""; } }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= BuildSettings.s_Scenes.Count)
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            else s_PendingScene = index;
        }

        static void LoadNow(int index)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyTree(go);
            s_PendingDestroy.RemoveAll(p => p.Obj == null);
            bool first = s_LoadedLevel < 0;
            s_LoadedLevel = index;
            s_Suspend++;
            try { BuildSettings.s_Scenes[index].Build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Suspend--; }
            foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) Refresh(go);
            if (first) return;
            foreach (GameObject go in s_Objects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                {
                    MethodInfo m = c.Info.OnLevelWasLoaded;
                    if (m != null && c.m_Awoken && !c.m_Destroyed && go.activeInHierarchy) Send(c, m, m.GetParameters().Length == 1 ? new object[] { index } : null);
                }
        }

        internal static void RequestQuit() { if (s_InFrame) s_QuitPending = true; else DoQuit(); }

        static void DoQuit()
        {
            s_QuitPending = false;
            if (QuitRequested) return;
            foreach (GameObject go in s_Objects.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c.Info.OnApplicationQuit != null && c.m_Awoken && !c.m_Destroyed && go.activeInHierarchy) Send(c, c.Info.OnApplicationQuit, null);
            // The scene's objects go first, the DontDestroyOnLoad ones (Locale, GameLogic, ...) last.
            foreach (bool kept in new[] { false, true })
                foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_DontDestroy == kept) DestroyTree(go);
            QuitRequested = true;
        }

        // ---- coroutines and invokes ----

        /// <summary>Steps the coroutine until it waits for something (or ends); a finished coroutine resumes the one waiting on it.</summary>
        internal static void Resume(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; return; }
                bool moved;
                try { moved = co.m_Routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); moved = false; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Done = true;
                    Coroutine w = co.m_Waiter;
                    co.m_Waiter = null;
                    if (w != null && !w.m_Done && w.m_Wait == Coroutine.Wait.Routine) Resume(w);
                    return;
                }
                object y = co.m_Routine.Current;
                co.m_Frame = FrameStamp;
                Coroutine child = null;
                switch (y)
                {
                    case WaitForSeconds s: co.m_Wait = Coroutine.Wait.GameTime; co.m_Until = Time.time + s.m_Seconds; return;
                    case WaitForEndOfFrame: co.m_Wait = Coroutine.Wait.EndOfFrame; return;
                    case Coroutine c: child = c; break;
                    case IEnumerator e: child = co.m_Owner.StartCoroutine(e); break;
                    default: co.m_Wait = Coroutine.Wait.NextFrame; return;
                }
                if (child == null || child.m_Done) continue;
                co.m_Wait = Coroutine.Wait.Routine;
                child.m_Waiter = co;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                bool due = endOfFrame ? co.m_Wait == Coroutine.Wait.EndOfFrame
                    : co.m_Frame < Time.frameCount && (co.m_Wait == Coroutine.Wait.NextFrame
                        || co.m_Wait == Coroutine.Wait.GameTime && Time.time >= co.m_Until - 1e-4f);
                if (due) Resume(co);
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines) if (!co.m_Done && match(co)) co.m_Done = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e) || e.Frame >= Time.frameCount || Time.time < e.Time - 1e-4f) continue;
                s_Invokes.Remove(e);
                if (e.Owner.m_Destroyed) continue;
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                else Send(e.Owner, m, null);
            }
        }
    }
}
