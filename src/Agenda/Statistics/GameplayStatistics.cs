/*
 * Counts are sized in Awake, then Start hooks each counter to a manager or region event, so Start
 * relies on those managers' Instance fields being set by then. Every handler goes through Change,
 * which applies its increment and then recounts the current totals from live state. End events
 * pass null, so they only refresh Current and Max.
 */
using System.Collections.Generic;
using UnityEngine;
using Advance.Utilities;
using Agenda.AgencyWeapons;
using Agenda.Ally;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Rebellion;
using Agenda.Warfare;

namespace Agenda
{
    /// <summary>
    /// Counts what happened in this game for the endgame screen, the achievements and the save.
    /// The per-aspect lists are indexed by AspectType; Count is the total, Current how many there
    /// are now and Max the most at once. OnStatisticsChanged follows every change.
    /// </summary>
    public class GameplayStatistics : MonoBehaviour
    {
        public static GameplayStatistics Instance;

        public List<int> OperationStartedCount = new List<int>();
        public List<int> OperationFinishedSuccessfulCount = new List<int>();
        public List<float> ResourcesGainedCount = new List<float>();

        public int WarfareCount, WarfareCurrent, WarfareMax;
        public int AlliesCount, AlliesCurrent, AlliesMax;
        public int RebellionCount, RebellionCurrent, RebellionMax;

        /// <summary>
        /// Indexed like AgencyWeaponsManager.AgencyWeapons.
        /// </summary>
        public List<int> AgencyWeaponActivatedCount = new List<int>();

        public bool BreakdownStarted;
        /// <summary>
        /// Set when the first rebellion point is reached.
        /// </summary>
        public bool ExposureTriggered;

        public SafeEvent OnStatisticsChanged = new SafeEvent();

        void Awake()
        {
            Instance = this;
            // Padding only adds entries, so a serialized list that is already long enough keeps
            // its values and length. The padding makes (int)AspectType a valid index for the
            // handlers below.
            int aspects = AspectHelper.AspectTypes.Count;
            while (OperationStartedCount.Count < aspects) OperationStartedCount.Add(0);
            while (OperationFinishedSuccessfulCount.Count < aspects) OperationFinishedSuccessfulCount.Add(0);
            while (ResourcesGainedCount.Count < aspects) ResourcesGainedCount.Add(0f);
        }

        void Start()
        {
            while (AgencyWeaponActivatedCount.Count < AgencyWeaponsManager.Instance.AgencyWeapons.Count) AgencyWeaponActivatedCount.Add(0);

            // A started operation counts only under its first category, so Categories must hold at
            // least one entry.
            OperationManager.Instance.OnOperationStart.AddListener(op => Change(() => OperationStartedCount[(int)op.Categories[0]]++));
            OperationManager.Instance.OnOperationCompleted.AddListener(op =>
            {
                // A completion with no selected outcome, or a failed one, changes no count and
                // raises no OnStatisticsChanged.
                if (op.SelectedOutcome != null && op.SelectedOutcome.IsSuccess)
                    Change(() => OperationFinishedSuccessfulCount[(int)op.Categories[0]]++);
            });
            Agency.Agency.Instance.OnResourceAdded.AddListener((type, amount) =>
            {
                // Only gains count; a zero or negative amount, such as spending, is ignored.
                if (amount > 0)
                    Change(() => ResourcesGainedCount[(int)type] += amount);
            });
            WarfareManager.Instance.OnWarfareStarted.AddListener(w => Change(() => WarfareCount++));
            // WarfareCount only grows, so an ending just lowers WarfareCurrent through the
            // recount.
            WarfareManager.Instance.OnWarfareEnded.AddListener(w => Change(null));
            AllyManager.Instance.OnRegionAllyStart.AddListener(r => Change(() => AlliesCount++));
            AllyManager.Instance.OnRegionAllyStop.AddListener(r => Change(null));
            // The counter sits at the weapon's position in AgencyWeapons, the list padded above.
            AgencyWeaponsManager.Instance.OnAgencyWeaponActivated.AddListener(weapon => Change(() => AgencyWeaponActivatedCount[AgencyWeaponsManager.Instance.AgencyWeapons.IndexOf(weapon)]++));
            // Set only to true, and never cleared here.
            Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.AddListener(r => Change(() => BreakdownStarted = true));
            RebellionManager.Instance.OnRebellionPointReached.AddListener(p => Change(() => ExposureTriggered = true));
            foreach (Region region in WorldMap.Instance.Regions)
            {
                // Listeners are added only to the regions listed when Start runs.
                region.OnTagRebellionStarted.AddListener(r => Change(() => RebellionCount++));
                // Any tag change recounts RebellionCurrent, so a rebellion that ends lowers
                // Current while RebellionCount and RebellionMax stay.
                region.OnTagsChanged.AddListener(r => Change(null));
            }
        }

        /// <summary>
        /// Applies the change, recounts the current wars, allies and rebellions with their peaks,
        /// and raises OnStatisticsChanged.
        /// </summary>
        private void Change(System.Action change)
        {
            if (change != null)
            {
                change();
            }
            // Current values are recounted from the managers instead of being kept as running
            // sums, so they cannot drift from the world.
            WarfareCurrent = WarfareManager.Instance.ActiveWarfares.Count;
            List<Region> regions = WorldMap.Instance.Regions;
            AlliesCurrent = regions.FindAll(r => r.IsAlly).Count;
            RebellionCurrent = regions.FindAll(r => r.HasTag(RebellionManager.Instance.RebellionTagId)).Count;
            // Peaks only rise: with WarfareMax 3, a drop to 1 keeps 3 and a rise to 4 gives 4.
            WarfareMax = Mathf.Max(WarfareMax, WarfareCurrent);
            AlliesMax = Mathf.Max(AlliesMax, AlliesCurrent);
            RebellionMax = Mathf.Max(RebellionMax, RebellionCurrent);
            OnStatisticsChanged.Invoke();
        }
    }
}
