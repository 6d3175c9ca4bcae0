// Stand-in for the store SDK (Steamworks): UI language, stats and achievements, cloud files.
// While SteamManager.Initialized, what the game sends is kept in files under
// Application.persistentDataPath/steam_standin/ and each change is logged; otherwise every call
// returns false / 0 and keeps nothing. There is no purchase or licence check.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage()
        {
            return SteamManager.Initialized ? System.Environment.GetEnvironmentVariable("STEAM_STANDIN") : string.Empty;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>
        /// Loads the saved files at once and returns whether the store runs, unlike Steamworks,
        /// where this call only sends the request and the stats arrive later through a callback.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            return StandInStore.Load();
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            bool running = StandInStore.Load();
            achieved = running && StandInStore.Achievements.Contains(name);
            return running;
        }

        public static bool SetAchievement(string name)
        {
            if (!StandInStore.Load())
                return false;
            if (StandInStore.Achievements.Add(name))
                StandInStore.Save("[store] achievement unlocked: " + name);
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            data = 0;
            if (!StandInStore.Load())
                return false;
            StandInStore.Stats.TryGetValue(name, out data);
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            if (!StandInStore.Load())
                return false;
            int old;
            if (!StandInStore.Stats.TryGetValue(name, out old) || old != data)
            {
                StandInStore.Stats[name] = data;
                StandInStore.Save("[store] stat " + name + " = " + data);
            }
            return true;
        }

        public static bool IndicateAchievementProgress(string name, uint current, uint max)
        {
            if (!StandInStore.Load())
                return false;
            // Only writes a log line, unlike Steamworks, which shows the user a progress
            // notification for the achievement.
            Debug.Log("[store] achievement progress: " + name + " " + current + "/" + max);
            return true;
        }

        /// <summary>Every change is already written, so this only reports whether the store runs.</summary>
        public static bool StoreStats()
        {
            return StandInStore.Load();
        }
    }

    public static class SteamRemoteStorage
    {
        public static bool FileExists(string name)
        {
            return StandInStore.Load() && File.Exists(StandInStore.CloudPath(name));
        }

        public static bool FileWrite(string name, byte[] data, int size)
        {
            if (!StandInStore.Load() || data == null || size < 0 || size > data.Length)
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(StandInStore.CloudPath(name)));
            using (var file = File.Create(StandInStore.CloudPath(name)))
                file.Write(data, 0, size);
            Debug.Log("[store] cloud file written: " + name + " (" + size + " bytes)");
            return true;
        }

        /// <summary>Reads up to size bytes into buffer; returns the count read.</summary>
        public static int FileRead(string name, byte[] buffer, int size)
        {
            if (!FileExists(name))
                return 0;
            byte[] content = File.ReadAllBytes(StandInStore.CloudPath(name));
            int count = System.Math.Min(System.Math.Min(size, content.Length), buffer.Length);
            System.Array.Copy(content, buffer, count);
            return count;
        }

        public static int GetFileSize(string name)
        {
            return FileExists(name) ? (int)new FileInfo(StandInStore.CloudPath(name)).Length : 0;
        }
    }

    /// <summary>
    /// The store client's files: achievements.txt (one name a line), stats.txt (name=value lines)
    /// and cloud/. Reloaded whenever persistentDataPath changes.
    /// </summary>
    internal static class StandInStore
    {
        internal static HashSet<string> Achievements = new HashSet<string>();
        internal static Dictionary<string, int> Stats = new Dictionary<string, int>();
        private static string _folder;

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "steam_standin"); }
        }

        internal static string CloudPath(string name)
        {
            return Path.Combine(Folder, "cloud", name);
        }

        /// <summary>False while the store client is not running.</summary>
        internal static bool Load()
        {
            if (!SteamManager.Initialized)
                return false;
            if (_folder == Folder)
                return true;
            _folder = Folder;
            string achievements = Path.Combine(_folder, "achievements.txt"), stats = Path.Combine(_folder, "stats.txt");
            Achievements = new HashSet<string>(File.Exists(achievements) ? File.ReadAllLines(achievements) : new string[0]);
            Stats = new Dictionary<string, int>();
            if (File.Exists(stats))
                foreach (var parts in File.ReadAllLines(stats).Select(l => l.Split('=')).Where(p => p.Length == 2))
                    Stats[parts[0]] = int.Parse(parts[1]);
            return true;
        }

        internal static void Save(string change)
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllLines(Path.Combine(_folder, "achievements.txt"), Achievements);
            File.WriteAllLines(Path.Combine(_folder, "stats.txt"), Stats.Select(s => s.Key + "=" + s.Value));
            Debug.Log(change);
        }
    }
}
