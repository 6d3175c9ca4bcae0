using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// Scene-persistent adapter from the game's achievement and stat enums to the store's user stats;
/// the enum names are the store's API names. While the store client is not running, nothing is
/// sent, achievements read as locked and stats as 0.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour
{
    [Serializable]
    public class AchievementProgressMax
    {
        public AchievementType Achievement;
        public uint Max;
    }

    public static SteamStatsAndAchievements Instance;

    /// <summary>
    /// Progress at which a progress achievement unlocks (drstrangelove: the number of agency
    /// weapons).
    /// </summary>
    public List<AchievementProgressMax> ProgressMaxima = new List<AchievementProgressMax>();

    private bool _statsReceived;

    void Awake()
    {
        // The first instance wins and later duplicates destroy their own object.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The user's stats are requested once, before the first read or write.
    /// </summary>
    private bool IsReady()
    {
        if (!SteamManager.Initialized)
        {
            return false;
        }
        if (!_statsReceived)
        {
            _statsReceived = SteamUserStats.RequestCurrentStats();
        }
        return _statsReceived;
    }

    public void UnlockAchievement(AchievementType achievement)
    {
        if (IsReady() && !IsAchievementUnlocked(achievement))
        {
            SteamUserStats.SetAchievement(achievement.ToString());
            SteamUserStats.StoreStats();
        }
    }

    public bool IsAchievementUnlocked(AchievementType achievement)
    {
        bool achieved;
        return IsReady() && SteamUserStats.GetAchievement(achievement.ToString(), out achieved) && achieved;
    }

    public int GetStat(StatType stat)
    {
        int value;
        return IsReady() && SteamUserStats.GetStat(stat.ToString(), out value) ? value : 0;
    }

    /// <summary>
    /// Stores the stat, then unlocks the achievement once progress reaches its maximum, or shows
    /// the progress so far.
    /// </summary>
    public void SetStat(AchievementType achievement, StatType stat, int value, uint progress)
    {
        if (!IsReady())
        {
            return;
        }
        SteamUserStats.SetStat(stat.ToString(), value);
        AchievementProgressMax max = ProgressMaxima.Find(p => p.Achievement == achievement);
        if (max != null && progress >= max.Max)
        {
            SteamUserStats.SetAchievement(achievement.ToString());
        }
        else if (max != null)
        {
            SteamUserStats.IndicateAchievementProgress(achievement.ToString(), progress, max.Max);
        }
        SteamUserStats.StoreStats();
    }
}
