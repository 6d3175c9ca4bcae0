/*
 * Listens to gameplay events and unlocks Steam achievements when their thresholds are met. One
 * persistent instance survives scene loads. Each time the gameplay scene loads, it subscribes its
 * check methods to the events of the manager singletons. On the main menu it tests the screen size
 * once. Every check ends in Unlock, which forwards to SteamStatsAndAchievements only when Steam is
 * ready, so nothing is recorded otherwise. A few counters live in this object, and the cheat
 * methods at the end push values one step below a threshold so that the next matching event
 * reaches it.
 */
using UnityEngine;
using System;
using Agenda;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Agency;
using Agenda.Operations;
using Agenda.Operations.Conditions;
using Agenda.Simulation;
using Agenda.Localization;
using Agenda.Rebellion;
using Agenda.WorldActivity;
using Agenda.Agency.Upgrades;
using Agenda.AgencyWeapons;
using Agenda.Aspects;
using Agenda.Ally;

/// <summary>
/// The threshold fields are public so they can be tuned on the component. Most checks compare with
/// &gt;=, so a threshold counts as reached when the value equals it.
/// </summary>
public class AchievementUnlocker : MonoBehaviour {

    private static AchievementUnlocker _instance;

    //set resolution of tinyleader
    public float InitializationDelay = 1.0f;
    public Vector2 TinyLeaderMaxResolution = new Vector2(800, 600);

    //Warbringer
    public int WarbringerMinWars = 20;

    //Thrifty
    public int ThriftyMinRemainingUpgradePoints = 5;

    //Wealthy
    public int WealthyMinResourcePoints = 900;

    //LuckyStreak
    public int LuckyStreakMinConsecutiveOperations = 15;
    /// <summary>
    /// Reset to zero by any completed operation whose outcome is not a success. Scene loads do not
    /// reset it, because this object persists.
    /// </summary>
    private int _consecutiveSuccessfulOperationCount = 0;
    private int _totalSuccessfulOperationCount = 0;

    //Gatherer
    public int GathererMinResourcesPopups = 100;
    /// <summary>
    /// Counts collected popups for the lifetime of this object, and nothing in this class resets
    /// it.
    /// </summary>
    private int _resourcePopupCollectedCount = 0;

    //Chaos
    public int ChaosMinBreakdownsAtOnce = 10;

    //MultiTasker
    public int MultiTaskerMinOperations = 30;

    //Sparta
    public int SpartaMinOperations = 300;

    /// <summary>
    /// Set once the gameplay listeners are registered, so the next gameplay load removes them
    /// before adding them again.
    /// </summary>
    private bool _initializedGameplay = false;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet. If no component exists, it logs an
    /// error and returns null, so callers get null.
    /// </summary>
    public static AchievementUnlocker Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (AchievementUnlocker)FindObjectOfType(typeof(AchievementUnlocker));
                if (_instance == null)
                {
                    Debug.LogError("An instance of " + typeof(AchievementUnlocker) + " is needed in the scene, but there is none!");
                }
            }
            
            return _instance;
        }
    }

	// Use this for initialization
	void Awake () {

        // The first instance to wake becomes the singleton, and any later copy destroys its whole
        // GameObject. DontDestroyOnLoad keeps the survivor, and its counters, across scene
        // changes.
        if (!_instance)
            _instance = this;
        else
            GameObject.Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);
        	
	}

    /// <summary>
    /// Unity calls this after a scene loads. The loaded scene index is compared against ELevels,
    /// and any other scene does nothing.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        if (Application.loadedLevel == (int)ELevels.Gameplay)
        {
            InitializeGameplayEvents();
        }
        else if (Application.loadedLevel == (int)ELevels.Mainmenu)
        {
            InitializeMenuEvents();
        }
    }
    private void InitializeGameplayEvents()
    {
        Debug.Log("InitializeGameplayEvents");
        // Removing every listener first stops a handler from being registered twice on the same
        // event when gameplay loads again. This list must mirror the AddListener calls below it.
        if (_initializedGameplay)
        {
            AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.RemoveListener(SpecialistCheck);
            AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.RemoveListener(UnlocksOpertaionCheck);

            GameplayStatistics.Instance.OnStatisticsChanged.RemoveListener(WarbringerCheck);

            OperationManager.Instance.OnOperationCompleted.RemoveListener(TheSpreadCheck);

            Agency.Instance.OnGameEnd.RemoveListener(PeacekeeperCheck);
            Agency.Instance.OnGameEnd.RemoveListener(ThriftyCheck);
            Agency.Instance.OnGameEnd.RemoveListener(WealthyCheck);
            Agency.Instance.OnGameEnd.RemoveListener(FutileCheck);

            OperationManager.Instance.OnOperationCompleted.RemoveListener(LuckyStreakCheck);

            ResourcePopupManager.Instance.OnResourcePopupCollected.RemoveListener(GathererCheck);

            Agency.Instance.OnGameEnd.RemoveListener(AntiViolentCheck);
            Agency.Instance.OnGameEnd.RemoveListener(NoFriendsCheck);
            AllyManager.Instance.OnRegionAllyStart.RemoveListener(Popular);
            Agency.Instance.OnGameEnd.RemoveListener(ManagerCheck);

            Simulation.Instance.Breakdown.OnBreakdownStarted.RemoveListener(ChaosCheck);

            OperationManager.Instance.OnOperationStart.RemoveListener(MultiTaskerCheck);

            Agency.Instance.OnGameEnd.RemoveListener(TacticianCheck);

            OperationManager.Instance.OnOperationStart.RemoveListener(SpartaCheck);

            AgencyWeaponsManager.Instance.OnAgencyWeaponChosen.RemoveListener(DrStrangeloveCheck);

            Agency.Instance.OnGameEnd.RemoveListener(DiplomatCheck);

            AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.RemoveListener(IluminatiCheck);

            Agency.Instance.OnGameEnd.RemoveListener(SuntzuCheck);

            Agency.Instance.OnGameEnd.RemoveListener(ExtinguisherCheck);
            
            _initializedGameplay = false;
        }

        _initializedGameplay = true;

        AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.AddListener(SpecialistCheck);
        AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.AddListener(UnlocksOpertaionCheck);

        GameplayStatistics.Instance.OnStatisticsChanged.AddListener(WarbringerCheck);

        OperationManager.Instance.OnOperationCompleted.AddListener(TheSpreadCheck);

        Agency.Instance.OnGameEnd.AddListener(PeacekeeperCheck);
        Agency.Instance.OnGameEnd.AddListener(ThriftyCheck);
        Agency.Instance.OnGameEnd.AddListener(WealthyCheck);
        Agency.Instance.OnGameEnd.AddListener(FutileCheck);

        OperationManager.Instance.OnOperationCompleted.AddListener(LuckyStreakCheck);

        ResourcePopupManager.Instance.OnResourcePopupCollected.AddListener(GathererCheck);

        Agency.Instance.OnGameEnd.AddListener(AntiViolentCheck);
        Agency.Instance.OnGameEnd.AddListener(NoFriendsCheck);
        AllyManager.Instance.OnRegionAllyStart.AddListener(Popular);
        Agency.Instance.OnGameEnd.AddListener(ManagerCheck);

        Simulation.Instance.Breakdown.OnBreakdownStarted.AddListener(ChaosCheck);

        OperationManager.Instance.OnOperationStart.AddListener(MultiTaskerCheck);

        Agency.Instance.OnGameEnd.AddListener(TacticianCheck);

        OperationManager.Instance.OnOperationStart.AddListener(SpartaCheck);

        AgencyWeaponsManager.Instance.OnAgencyWeaponChosen.AddListener(DrStrangeloveCheck);

        Agency.Instance.OnGameEnd.AddListener(DiplomatCheck);

        // Registered after UnlocksOpertaionCheck on the same event. The aspect achievement
        // requested for this upgrade is therefore already sent to Steam when IluminatiCheck
        // queries it.
        AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.AddListener(IluminatiCheck);

        Agency.Instance.OnGameEnd.AddListener(SuntzuCheck);

        Agency.Instance.OnGameEnd.AddListener(ExtinguisherCheck);
    }
    /// <summary>
    /// Runs on every main-menu load, so the tiny leader request is repeated each time the condition
    /// holds.
    /// </summary>
    private void InitializeMenuEvents()
    {
        Debug.Log("InitializeMenuEvents");
        //CheckTinyLeader
        if (CheckTinyLeader())
            Unlock(AchievementType.tinyleader);
    }

    /// <summary>
    /// Does nothing, without error, unless the adapter reports Steam enabled and initialized,
    /// SteamManager is initialized and a stats component exists.
    /// </summary>
    public void Unlock(AchievementType AchievementToUnlock)
    {
        if (SteamACAdapter.SteamInitialized && SteamManager.Initialized && SteamStatsAndAchievements.Instance)
        {
            SteamStatsAndAchievements.Instance.UnlockAchievement(AchievementToUnlock);
        }
    }

    /// <summary>
    /// Returns false rather than failing when Steam is not ready, so a check that depends on other
    /// achievements cannot pass without Steam.
    /// </summary>
    public bool AchivementUnlocked(AchievementType AchievementToUnlock)
    {
        if (SteamACAdapter.SteamInitialized && SteamManager.Initialized && SteamStatsAndAchievements.Instance)
        {
            return SteamStatsAndAchievements.Instance.IsAchievementUnlocked(AchievementToUnlock);
        }

        return false;
    }

    private bool CheckTinyLeader()
    {
        bool returnValue = false;

        // Either dimension alone is enough. For example, 1024x600 against the 800x600 limit
        // qualifies through its height, since 600 <= 600.
        if (Screen.height <= TinyLeaderMaxResolution.y || Screen.width <= TinyLeaderMaxResolution.x)
        {
            returnValue = true;
        }

        return returnValue;
    }

    private void SpecialistCheck(AgencyUpgrade upgrade)
    {
        Debug.Log("Unlocked: " + upgrade.name);
        // The arrays are indexed by (int)AspectType, which requires the enum values to run from
        // zero without gaps.
        AspectType[] values = Enum.GetValues(typeof(AspectType)) as AspectType[];
        int[] maxLevelPerAspect = new int[values.Length];
        for (int i = 0; i < maxLevelPerAspect.Length; i++)
        {
            maxLevelPerAspect[i] = 0;
        }
        int[] currentLevelPerAspect = new int[values.Length];
        for (int i = 0; i < currentLevelPerAspect.Length; i++)
        {
            currentLevelPerAspect[i] = 0;
        }

        // Sums current and maximum levels of all upgrades per aspect, whichever upgrade triggered
        // the event.
        for (int i = 0; i < AgencyUpgradeManager.Instance.Upgrades.Count; i++)
        {
            AgencyUpgrade element = AgencyUpgradeManager.Instance.Upgrades[i];

            currentLevelPerAspect[(int)element.AspectType] += element.CurrentLevel;
            maxLevelPerAspect[(int)element.AspectType] += element.MaxLevel;
        }

        for (int i = 0; i < maxLevelPerAspect.Length; i++)
        {
            // For example, Military upgrades at 2/3 and 3/3 give 5 against 6, so no unlock. Both
            // at 3/3 give 6 and 6, so specialist is requested.
            if(maxLevelPerAspect[i] == currentLevelPerAspect[i])
            {
                Unlock(AchievementType.specialist);
            }
        }
    }

    /// <summary>
    /// Per aspect, this records whether the upgrades required by operation templates are at level 1
    /// or higher. The first unupgraded match sets the flag to false and stops scanning for that
    /// template, and no later template can set it again.
    /// </summary>
    private void UnlocksOpertaionCheck(AgencyUpgrade upgrade)
    {
        AspectType[] values = Enum.GetValues(typeof(AspectType)) as AspectType[];
        bool[] upgradedForOperation = new bool[values.Length];
        bool[] notUpgradedForOperation = new bool[values.Length];
        
        for (int i = 0; i < OperationManager.Instance.OperationTemplates.Count; i++)
        {
            Operation operationElement = OperationManager.Instance.OperationTemplates[i];
            OperationUpgradeCondition condition = operationElement.gameObject.GetComponent<OperationUpgradeCondition>();
            if (condition)
            {
                foreach (AgencyUpgrade upgradeElement in AgencyUpgradeManager.Instance.Upgrades)
                {
                    if (condition.Identifier == upgradeElement.Identifier && upgradeElement.CurrentLevel >= 1)
                    {
                        upgradedForOperation[(int)upgradeElement.AspectType] = !notUpgradedForOperation[(int)upgradeElement.AspectType];
                    }
                    else if (condition.Identifier == upgradeElement.Identifier)
                    {
                        upgradedForOperation[(int)upgradeElement.AspectType] = false;
                        notUpgradedForOperation[(int)upgradeElement.AspectType] = true;
                        break;
                    }
                }
            }
        }
        // Only the aspect of the upgrade just raised is tested, and the else-if chain requests at
        // most one achievement per call.
        if (upgrade.AspectType == AspectType.Military && upgradedForOperation[(int)AspectType.Military])
        {
            Unlock(AchievementType.general);
        }
        else if (upgrade.AspectType == AspectType.Media && upgradedForOperation[(int)AspectType.Media])
        {
            Unlock(AchievementType.mediamogul);
        }
        else if (upgrade.AspectType == AspectType.Science && upgradedForOperation[(int)AspectType.Science])
        {
            Unlock(AchievementType.professor);
        }
        else if (upgrade.AspectType == AspectType.Economy && upgradedForOperation[(int)AspectType.Economy])
        {
            Unlock(AchievementType.bigboss);
        }
        else if (upgrade.AspectType == AspectType.Politics && upgradedForOperation[(int)AspectType.Politics])
        {
            Unlock(AchievementType.president);
        }
    }

    private void WarbringerCheck()
    {
        // Runs on every statistics change, so it fires again for each change once the count passes
        // the threshold.
        if (GameplayStatistics.Instance.WarfareCount >= WarbringerMinWars)
        {
            Unlock(AchievementType.warbringer);
        }
    }

    private void TheSpreadCheck(Operation operation)
    {
        // Runs after each completed operation and compares counts, so every region must hold a
        // branch.
        if (WorldMap.Instance.GetRegionsWithBranches().Count == WorldMap.Instance.Regions.Count)
        {
            Unlock(AchievementType.thespread);
        }
    }

    private void PeacekeeperCheck(bool playerWon)
    {
        // Requires a win in which exposure was never triggered.
        if (playerWon && !GameplayStatistics.Instance.ExposureTriggered)
        {
            Unlock(AchievementType.peacekeeper);
        }
    }

    private void ThriftyCheck(bool playerWon)
    {
        // Compares the upgrade points left unspent at the moment the game ends.
        if (playerWon && AgencyUpgradeManager.Instance.RemainingUpgradePoints >= ThriftyMinRemainingUpgradePoints)
        {
            Unlock(AchievementType.thrifty);
        }
    }

    private void WealthyCheck(bool playerWon)
    {
        if (playerWon)
        {
            Agency agency = Agency.Instance;
            // All five resources must reach the threshold together; one resource below 900 blocks
            // the unlock.
            if (agency.Connections >= WealthyMinResourcePoints
                && agency.Force >= WealthyMinResourcePoints
                && agency.Information >= WealthyMinResourcePoints
                && agency.Technology >= WealthyMinResourcePoints
                && agency.Money >= WealthyMinResourcePoints)
            {
                Unlock(AchievementType.wealthy);
            }
        }
        
    }

    private void FutileCheck(bool playerWon)
    {
        // Requires a loss while every region still holds a branch.
        if (playerWon == false && WorldMap.Instance.GetRegionsWithBranches().Count == WorldMap.Instance.Regions.Count)
        {
            Unlock(AchievementType.futile);
        }
    }

    private void LuckyStreakCheck(Operation operation)
    {
        // Only the consecutive counter feeds the check. For example, 14 successes followed by one
        // more reach 15 and unlock, while a failure in between restarts at 0.
        if (operation.SelectedOutcome.IsSuccess)
        {
            _totalSuccessfulOperationCount++;
            _consecutiveSuccessfulOperationCount++;
        }
        else
        {
            _consecutiveSuccessfulOperationCount = 0;
        }

        if (_consecutiveSuccessfulOperationCount >= LuckyStreakMinConsecutiveOperations)
        {
            Unlock(AchievementType.luckystreak);
        }
    }

    private void GathererCheck()
    {
        _resourcePopupCollectedCount++;
        // Increments before comparing, so the 100th collected popup is the one that unlocks.
        if (_resourcePopupCollectedCount >= GathererMinResourcesPopups)
        {
            Unlock(AchievementType.gatherer);
        }
    }

    private void AntiViolentCheck(bool playerWon)
    {
        // A win with no warfare at all.
        if (playerWon && GameplayStatistics.Instance.WarfareCount < 1)
        {
            Unlock(AchievementType.antiviolent);
        }
    }

    private void NoFriendsCheck(bool playerWon)
    {
        // AlliesMax is the peak ally count, so a single ally at any time during the game blocks
        // this.
        if (playerWon && GameplayStatistics.Instance.AlliesMax < 1)
        {
            Unlock(AchievementType.nofriends);
        }
    }

    private void Popular(Region region)
    {
        // Triggered when an ally starts, and requires the peak ally count to equal the number of
        // regions.
        if(GameplayStatistics.Instance.AlliesMax == WorldMap.Instance.Regions.Count)
        {
            Unlock(AchievementType.popular);
        }
    }

    private void ManagerCheck(bool playerWon)
    {
        if (playerWon && GameplayStatistics.Instance.BreakdownStarted == false)
        {
            Unlock(AchievementType.manager);
        }
    }

    /// <summary>
    /// The region argument is ignored. Every region is scanned each time a breakdown starts,
    /// counting those currently in breakdown.
    /// </summary>
    private void ChaosCheck(Region region)
    {
        int breakdownRegionCount = 0;
        foreach (Region element in WorldMap.Instance.Regions)
        {
            if (element.IsInBreakdown)
            {
                breakdownRegionCount++;
            }
        }

        if(breakdownRegionCount >= ChaosMinBreakdownsAtOnce)
        {
            Unlock(AchievementType.chaos);
        }
    }

    private void MultiTaskerCheck(Operation operation)
    {
        // Counts operations present when one starts, not operations started over time.
        if (OperationManager.Instance.Operations.Count >= MultiTaskerMinOperations)
        {
            Unlock(AchievementType.multitasker);
        }
    }

    private void TacticianCheck(bool playerWon)
    {
        // The flag ends false only when at least one template has an upgrade condition and none of
        // those conditions passes Check. With no conditions at all, it stays true and no unlock
        // follows.
        bool allOperationsUpgraded = true;
        for (int i = 0; i < OperationManager.Instance.OperationTemplates.Count; i++)
        {
            Operation operationElement = OperationManager.Instance.OperationTemplates[i];
            OperationUpgradeCondition condition = operationElement.gameObject.GetComponent<OperationUpgradeCondition>();
            if (condition)
            {
                allOperationsUpgraded = false;
                if (condition.Check(null))
                {
                    allOperationsUpgraded = true;
                    break;
                }
            }
        }

        if (playerWon && allOperationsUpgraded == false)
        {
            Unlock(AchievementType.tactitcian);
        }

    }

    private void SpartaCheck(Operation operation)
    {
        int operationsStarted = 0;
        // Sums the per-entry started counts, so operations of all kinds count toward the total.
        foreach (int operationCount in GameplayStatistics.Instance.OperationStartedCount)
        {
            operationsStarted += operationCount;
        }

        if (operationsStarted >= SpartaMinOperations)
        {
            Unlock(AchievementType.sparta);
        }
    }

    private void DrStrangeloveCheck(AgencyWeapon weapon)
    {
        // Reads and writes a Steam stat directly, so the same readiness test as Unlock guards it.
        if (SteamACAdapter.SteamInitialized && SteamManager.Initialized && SteamStatsAndAchievements.Instance)
        {
            // The weapon at list index i maps to bit i + 1. A weapon not found in the list leaves
            // weaponBit at 0.
            int weaponBit = 0;
            for (int i = 0; i < AgencyWeaponsManager.Instance.AgencyWeapons.Count; i++)
            {
                if (AgencyWeaponsManager.Instance.AgencyWeapons[i].Equals(weapon))
                {
                    weaponBit = i + 1;
                    break;
                }
            }

            int drstrangeloveCounter = SteamStatsAndAchievements.Instance.GetStat(StatType.drstrangeloveCounter);
            // Accumulates one bit per distinct weapon ever chosen in the stored stat. The & 31
            // keeps the shift within the 32 bits of an int.
            drstrangeloveCounter |= 1 << (weaponBit & 31);
            // For example, a stored 6 (bits 1 and 2) plus the weapon at index 2 gives 6 | 8 = 14,
            // which has 3 set bits.
            int setDrstrangeloveCounter = SparseBitCount(drstrangeloveCounter);
            // Passes both the mask and its bit count to SetStat, together with the achievement to
            // tie them to.
            SteamStatsAndAchievements.Instance.SetStat(AchievementType.drstrangelove, StatType.drstrangeloveCounter, drstrangeloveCounter, (uint)setDrstrangeloveCounter);
        }
    }

    private void DiplomatCheck(bool playerWon)
    {
        int weaponActivatedCount = 0;
        // Fires at any game end, won or lost, when no agency weapon was ever activated.
        foreach (int weaponActiveCount in GameplayStatistics.Instance.AgencyWeaponActivatedCount)
        {
            weaponActivatedCount += weaponActiveCount;
        }

        if (weaponActivatedCount < 1)
        {
            Unlock(AchievementType.diplomat);
        }
    }

    private void IluminatiCheck(AgencyUpgrade agencyUpgrade)
    {
        // Each query returns false when Steam is not ready, so all five aspect achievements must
        // already be unlocked on Steam.
        if (AchivementUnlocked(AchievementType.general) && AchivementUnlocked(AchievementType.mediamogul) && AchivementUnlocked(AchievementType.professor) && AchivementUnlocked(AchievementType.president) && AchivementUnlocked(AchievementType.bigboss))
        {
            Unlock(AchievementType.illuminati);
        }        
    }

    private void SuntzuCheck(bool playerWon)
    {
        if (playerWon)
        {
            bool upgraded = false;
            // Stops at the first upgrade above level 0. A win therefore qualifies only if every
            // upgrade is still at level 0.
            foreach (AgencyUpgrade element in AgencyUpgradeManager.Instance.Upgrades)
            {
                if (element.CurrentLevel > 0)
                {
                    upgraded = true;
                    break;
                }
            }

            if (upgraded == false)
            {
                Unlock(AchievementType.suntzu);
            }
        }
    }

    private void ExtinguisherCheck(bool playerWon)
    {
        // Requires at least one rebellion point. The peak exposure must strictly exceed the
        // exposure of the last point in the list.
        if (playerWon && RebellionManager.Instance.MaxExposure > RebellionManager.Instance.RebellionPoints[RebellionManager.Instance.RebellionPoints.Count-1].Exposure)
        {
            Unlock(AchievementType.extinguisher);
        }
    }

    /// <summary>
    /// Each pass clears the lowest set bit, so the loop runs once per set bit. For example, 12
    /// (1100) becomes 8 and then 0, giving 2. A value with bit 31 set also ends.
    /// </summary>
    private int SparseBitCount(Int32 n)
    {
        int count = 0;
        while(n != 0)
        {
            count++;
            n &= (n - 1);
	    }
	    return count;
    }

    #region Cheats
    public void SetWarbringerMax()
    {
        // One below the threshold, so the next statistics change at a higher war count unlocks.
        GameplayStatistics.Instance.WarfareCount = WarbringerMinWars - 1;
    }
    public void SetWealthyResources()
    {
        Agency agency = Agency.Instance;

        // Each resource is set one below the threshold, so a win after any gain in all five would
        // qualify.
        agency.Connections = WealthyMinResourcePoints - 1;
        agency.Force = WealthyMinResourcePoints - 1;
        agency.Information = WealthyMinResourcePoints - 1;
        agency.Technology = WealthyMinResourcePoints - 1;
        agency.Money = WealthyMinResourcePoints - 1;
    }
    public void SetGathererResources()
    {
        // The next collected popup reaches the threshold.
        _resourcePopupCollectedCount = GathererMinResourcesPopups - 1;
    }
    public void SetExtinguisherRebellionMax()
    {
        // Sets the statistic to the number of rebellion points.
        GameplayStatistics.Instance.RebellionMax = RebellionManager.Instance.RebellionPoints.Count;
    }
    public void SetConsecutiveSuccessfulOperations()
    {
        // The next successful operation completes the streak.
        _consecutiveSuccessfulOperationCount = LuckyStreakMinConsecutiveOperations - 1;
    }

    public void UnlockPoint()
    {
        // Adds one unspent upgrade point, which counts toward the thrifty threshold.
        AgencyUpgradeManager.Instance.RemainingUpgradePoints += 1;
    }
    public void AddExposure()
    {
        // Raises exposure by 0.1.
        Agency.Instance.Exposure += 0.1f;
    }

    public void Lose()
    {
        // Sets exposure directly to 1.0.
        Agency.Instance.Exposure = 1.0f;
    }
    #endregion
}
