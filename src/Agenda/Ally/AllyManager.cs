/*
 * Turns map regions into allies and keeps track of how long they stay allies. On each day tick,
 * every region with a branch that lacks the ally tag and meets all of its ally conditions gets
 * copies of the ally modifiers, the ally tag, a start event and an alarm set AllyDurationInDays
 * ahead. When the alarm fires the conditions are checked again: if they still hold, the modifiers
 * are added again and the alarm is reset; if not, the tag is removed and the stop event is raised.
 * Start connects the start and stop events to popup display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Regions;
using Agenda.Map;
using Agenda.Timing;
using Agenda.WorldActivity;
using Agenda.Aspects;

namespace Agenda.Ally
{
    public class AllyManager : MonoBehaviour
    {
        public static AllyManager Instance;

        public string AllyTagTextKey;

        /// <summary>
        /// The presence of this tag is what counts as ally status, so a tagged region is skipped by
        /// the daily scan until the tag is removed.
        /// </summary>
        public string AllyTagID = "ally";
        public List<AspectModifier> AllyModifiers = new List<AspectModifier>();

        public SafeEvent<Region> OnRegionAllyStart = new SafeEvent<Region>();
        public SafeEvent<Region> OnRegionAllyContinue = new SafeEvent<Region>();
        public SafeEvent<Region> OnRegionAllyStop = new SafeEvent<Region>();

        /// <summary>
        /// Default term; SetupDifficulty replaces it from the difficulty data.
        /// </summary>
        public int AllyDurationInDays = 92;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            TimeManager.Instance.OnDayTick.AddListener(OnDayTick);
            OnRegionAllyStart.AddListener(SpawnAllyPopup);
            OnRegionAllyStop.AddListener(SpawnAllyStopPopup);
        }

        public void SetupDifficulty()
        {
            // The term between rechecks is one day longer than the duration given to the first
            // modifier; for example, AllyDurationDays 91 gives alarms every 92 days and a modifier
            // Duration of 91.
            AllyDurationInDays = DifficultySetupInvoker.Instance.CurrentDifficultyData.AllyDurationDays + 1;
            // Only the first modifier takes the difficulty duration; any others keep their own.
            if (AllyModifiers.Count > 0)
            {
                AllyModifiers[0].Duration = DifficultySetupInvoker.Instance.CurrentDifficultyData.AllyDurationDays;
            }
        }

        public void SpawnAllyPopup(Region region)
        {
            WorldActivityDisplayManager.Instance.SpawnAllyDisplay(region, true);
        }

        /// <summary>
        /// Called when a region stops being an ally
        /// </summary>
        private void SpawnAllyStopPopup(Region region)
        {
            WorldActivityDisplayManager.Instance.SpawnAllyDisplay(region, false);
        }

        private void OnDayTick()
        {
            for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
            {
                Region region = WorldMap.Instance.Regions[i];
                // Regions without a branch are never considered for ally status.
                if (!region.Branch)
                {
                    continue;
                }
                if (region.HasTag(AllyTagID))
                {
                    continue;
                }
                if (!CheckRegionAllyConditions(region))
                {
                    continue;
                }
                SetRegionAsAlly(region);
            }
        }

        /// <summary>
        /// All conditions must pass. An empty condition list returns true, so such a region becomes
        /// an ally on the first tick in which it has a branch.
        /// </summary>
        private bool CheckRegionAllyConditions(Region region)
        {
            bool allConditionsValid = true;
            for (int j = 0; j < region.AllyConditions.Count; j++)
            {
                if (!region.AllyConditions[j].IsValid(region))
                {
                    allConditionsValid = false;
                    break;
                }
            }
            return allConditionsValid;
        }

        private void SetRegionAsAlly(Region region)
        {
            // add Ally-specific modifiers
            for (int i = 0; i < AllyModifiers.Count; i++)
            {
                // Each region gets its own clone, with its duration count starting at zero, rather
                // than sharing the configured instances.
                region.AddAspectModifier(AllyModifiers[i].Clone());
            }

            RegionTag tagInstance = new RegionTag(RegionTagManager.Instance.GetTagByID(AllyTagID));
            tagInstance.AdditionalTextKey = AllyTagTextKey;
            region.AddTag(tagInstance, true);

            OnRegionAllyStart.Invoke(region);

            // add alarm for AllyDuration from now
            TimeManager.Instance.AddAlarm(
                TimeManager.Instance.DateTime.AddDays(AllyDurationInDays),
                () => RecheckRegion(region));
        }

        /// <summary>
        /// When the conditions still hold, the ally modifiers are added again for another term, the
        /// next recheck alarm is set and the continue event is raised.
        /// </summary>
        private void RecheckRegion(Region region)
        {
            // are the ally requirements still there?
            bool isAlly = CheckRegionAllyConditions(region);

            if (isAlly)
            {
                for (int i = 0; i < AllyModifiers.Count; i++)
                {
                    region.AddAspectModifier(AllyModifiers[i].Clone());
                }
                TimeManager.Instance.AddAlarm(
                    TimeManager.Instance.DateTime.AddDays(AllyDurationInDays),
                    () => RecheckRegion(region));
                OnRegionAllyContinue.Invoke(region);
            }
            // no longer ally :/
            else
            {
                // RegionAllyStop only removes the tag and raises the event, so the daily scan can
                // make the region an ally again once its conditions hold.
                RegionAllyStop(region);
            }
        }

        public void RegionAllyStop(Region region)
        {
            region.RemoveTag(AllyTagID);
            OnRegionAllyStop.Invoke(region);
        }
    }
}
