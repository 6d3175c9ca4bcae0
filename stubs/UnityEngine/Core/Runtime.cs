// Stand-in for the Unity engine's runtime services: Time (fixed 1/30 s frames), Screen (1280x720), Cursor,
// PlayerPrefs (a file under persistentDataPath), Application, Debug (to Engine.Out), Resources (assets registered
// by scene code), WWW (local files) and SceneManager (scenes from BuildSettings).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time;
        static int s_Frame;
        internal static void Reset() { s_Time = 0; s_Frame = 0; }
        internal static void Advance() { s_Time += Engine.FrameTime; s_Frame++; }

        /// <summary>Game time at the start of this frame.</summary>
        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float unscaledTime { get { return (float)s_Time; } }
        /// <summary>Unscaled time of the simulated frames (the frames run faster than real time here).</summary>
        public static float realtimeSinceStartup { get { return (float)s_Time; } }
        public static int frameCount { get { return s_Frame; } }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        internal static Texture2D s_Texture;
        internal static Vector2 s_Hotspot;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { s_Texture = texture; s_Hotspot = hotspot; }
        internal static void Reset() { visible = true; s_Texture = null; s_Hotspot = Vector2.zero; }
    }

    /// <summary>Kept in "PlayerPrefs.txt" under Application.persistentDataPath, written on every change, read at Engine.Reset.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Values { get { if (s_Values == null) Load(); return s_Values; } }

        internal static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_Values[key] = i;
                else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_Values[key] = f;
                else if (p[0] == "s") s_Values[key] = v;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>The folder named by AGENDA_DATA, else "agenda" under the user's local data folder (created on demand).</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("AGENDA_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "agenda");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int loadedLevel { get { return Engine.s_LoadedLevel; } }
        public static string loadedLevelName { get { return Engine.LoadedLevelName; } }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        /// <summary>OnApplicationQuit to every live behaviour, then every object is destroyed and Engine.QuitRequested is set
        /// (at the end of the frame when called during one).</summary>
        public static void Quit() { Engine.RequestQuit(); }
    }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            string text;
            try { text = message == null ? "Null" : message.ToString(); } catch (Exception e) { text = "(" + e.GetType().Name + " in ToString)"; }
            try { Engine.Out.WriteLine(prefix + text); } catch (Exception) { }
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogWarning(object message, Object context) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogError(object message, Object context) { Write("[error] ", message); }
        public static void LogException(Exception exception) { Write("[exception] ", Describe(exception)); }
        public static void LogException(Exception exception, Object context) { Write("[exception] ", Describe(exception)); }
        /// <summary>The exception with its stack, without the reflection frames of the stand-in's message calls.</summary>
        static string Describe(Exception e)
        {
            if (e == null) return null;
            var lines = new List<string>(e.ToString().Split('\n'));
            lines.RemoveAll(l => l.Contains(" System.Reflection.") || l.Contains("InvokeStub_"));
            return string.Join("\n", lines);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Assets by path. Unity reads them from Resources folders; here scene code registers them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static GameObject s_Holder;
        internal static void Reset() { s_Assets.Clear(); s_Holder = null; }

        /// <summary>Registers an asset under path. A GameObject is moved (local pose kept) under a hidden inactive
        /// holder that survives scene loads, so it stays dormant like a prefab asset and Instantiate copies it.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                if (s_Holder == null) { s_Holder = new GameObject("[Resources]"); s_Holder.SetActive(false); Object.DontDestroyOnLoad(s_Holder); }
                go.transform.SetParent(s_Holder.transform, false);
            }
            s_Assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object { return s_Assets.TryGetValue(path, out Object o) && o != null ? o as T : null; }
    }

    /// <summary>Reads file:// URLs and plain paths at once with System.IO; a missing file or any other URL gives no bytes.</summary>
    public class WWW : IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            try
            {
                if (path.Contains("://")) throw new IOException("network access is not available");
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception) { bytes = new byte[0]; }
        }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads happen at the end of the frame (Engine.Step), from the builders registered in BuildSettings.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
        public static void LoadScene(string sceneName)
        {
            int i = BuildSettings.IndexOf(sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLoad(i);
        }
    }
}
