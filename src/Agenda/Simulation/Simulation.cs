/*
 * Runs the world simulation on the time manager's day and month ticks. Each day, regions with a
 * branch add their resource production to running per-type totals and raise agency exposure when
 * media influence is low; awareness adds exposure and the breakdown manager ticks. Each month,
 * power trends diminish at once, branch regions compute influence loss and dispersion, the month's
 * resources are paid out, and influence and trend changes are queued as AspectChange objects. The
 * queue is applied only after every region is processed, so influence calculations for later
 * regions read this month's starting influence.
 */
using UnityEngine;
using Agenda.Regions;
using Agenda.Aspects;
using System;
using System.Collections.Generic;
using Agenda.WorldActivity;
using Advance.Unity.Utilities;
using Agenda.Agency.Upgrades;

namespace Agenda.Simulation
{
    public class Simulation : MonoBehaviour 
    {
        public static Simulation Instance;

        [Header("Influence loss")]
        public IntraRegionInfluenceLoss IntraRegionInfluenceLoss;
        public IntraRegionInfluenceDispersion IntraRegionInfluenceDispersion;

        [Header("Power Trend")]
        public PowerTrendChange PowerTrendChange;

        [Header("Resource Production")]
        public ResourceProduction ResourceProduction;

        [Header("Breakdown")]
        public Breakdown.BreakdownManager Breakdown;

        /// <summary>
        /// Grows every month and never falls in this code; each day it adds exposure in proportion
        /// to its size, so exposure gain speeds up over a game.
        /// </summary>
        [SerializeField] private float _awareness;

        /// <summary>
        /// Scratch map reused for each branch region: cleared, filled with every aspect's loss,
        /// then read by the dispersion step.
        /// </summary>
        private Dictionary<AspectType, float> influenceLosses = new Dictionary<AspectType, float>();

        /// <summary>
        /// Monthly queue of pending aspect changes, applied and emptied at the end of MonthTick.
        /// </summary>
        private List<AspectChange> Changes = new List<AspectChange>();

        [Header("Exposure Gain Factors")]
        public float RegionExposureGainMediaLowerThreshold = 1f;
        public float RegionExposureGainMediaFactor = 0.0001f;
        public float AwarenessExposureGainFactor = 0.0001f;
        public RangeFloat AwarenessGainAmountRange = new RangeFloat(0.0001f, 0.00011f);

        public float ExposureMediaAwarenessFactor = 1f;

        [Header("Power Affecting Influence Change Factors")]
        public float MinimumPowerForAffection = 0.3f;
        public float MaximumPowerForAffection = 1f;
        public float MinimumPowerInfluenceScale = 1f;
        public float MaximumPowerInfluenceScale = 0.5f;

        public float RegionModifierResourceGainFactor = 1f;

        public float ExposureGainPerDayFactor = 1f;

        [Header("Localization")]
        public string LocalizationKey_MonthlyProduction = "information_stack_monthly_resource_production";

        /// <summary>
        /// Per-type resource totals, added to daily and paid out and zeroed monthly; keys are
        /// created in Start.
        /// </summary>
        private Dictionary<AspectType, float> monthlyResourceGain = new Dictionary<AspectType, float>();

        #region Unity
        void Awake ()
        {
            Instance = this;
        }
        #endregion

        /// <summary>
        /// Overwrites inspector defaults with the current difficulty's values, including the
        /// breakdown thresholds and the production factor inside ResourceProduction.
        /// </summary>
        public void SetupDifficulty ()
        {
            this.ResourceProduction.DifficultyResourceProductionScaleFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.ResourceProductionScaleFactor;
            this.ExposureMediaAwarenessFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.ExposureMediaAwarenessFactor;

            this.Breakdown.EnterThreshold = DifficultySetupInvoker.Instance.CurrentDifficultyData.BreakdownEnterThreshold;
            this.Breakdown.ExitThreshold = DifficultySetupInvoker.Instance.CurrentDifficultyData.BreakdownExitThreshold;

            this.RegionModifierResourceGainFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.RegionModifierResourceGainFactor;
        
            this.ExposureGainPerDayFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.ExposureGainPerDayFactor;
        }

        void Start ()
        {
            foreach(AspectType type in AspectHelper.AspectTypes)
            {
                // Seeding every type with 0 lets DayTick use += and MonthTick read each key
                // without a missing-key exception.
                this.monthlyResourceGain.Add(type, 0);
            }

            // Upgrade factors are initialized before the reset below so there is something to
            // reset.
            AgencyUpgradeManager.Instance.InitializeUpgradeFactors();

            // Initially reset upgrade factors to have it setup for game starting
            AgencyUpgradeManager.Instance.ResetUpgradeFactors();

            // Listeners are added only after the totals exist, so a tick cannot arrive before the
            // dictionary is filled.
            Timing.TimeManager.Instance.OnDayTick.AddListener(this.DayTick);
            Timing.TimeManager.Instance.OnMonthTick.AddListener(this.MonthTick);
        }

        private void DayTick ()
        {
            foreach(Region region in Map.WorldMap.Instance.Regions)
            {
                // Only regions with a branch produce resources or raise exposure through media.
                if(region.Branch) 
                {
                    foreach(Aspect aspect in region.Aspects)
                    {
                        // Base production times the agency's upgrade multiplier for this aspect
                        // type.
                        float amount = AgencyUpgradeManager.Instance.GetResourceProductionPerAspect(aspect.Type) * this.ResourceProduction.Calculate(aspect);

                        // Starts at 100%; each ResourceGain modifier for this type adds a random
                        // roll times RegionModifierResourceGainFactor, so rolls of 0.1 and 0.2
                        // with factor 1 give 1.3.
                        float percent = 1f;

                        foreach(AspectModifier modifier in region.AspectModifiers)
                        {
                            if(modifier.Type == aspect.Type && modifier.Data == AspectDataType.ResourceGain)
                            {
                                percent += modifier.TotalChangeRange.GetRandom() * this.RegionModifierResourceGainFactor;
                            }
                        }

                        amount *= percent;

                        // Accumulated, not paid: payout happens in MonthTick.
                        this.monthlyResourceGain[aspect.Type] += amount;
                    }


                    // A branch region needs a Media aspect here, since its influence and power are
                    // read below.
                    var media = region.Aspects.Find(a => a.Type == AspectType.Media);
                    
                    // Gain exposure by if user makes a branch outside of a region, based on media influence
                    if(media.Data.Influence < this.RegionExposureGainMediaLowerThreshold)
                    {
                        // Example: threshold 1, influence 0.4, power 0.5, factor 0.0001 gives 0.6
                        // / 1 × 0.5 × 0.0001 = 0.00003 before the upgrade multiplier.
                        float exposureGain = Mathf.Max(0f, (this.RegionExposureGainMediaLowerThreshold - media.Data.Influence)) 
                            / this.RegionExposureGainMediaLowerThreshold * media.Data.Power * this.RegionExposureGainMediaFactor;

                        Agency.Agency.Instance.Exposure += exposureGain * AgencyUpgradeManager.Instance.GetExposureGain();
                    }
                }
            }

            // Applied once per day whether or not any branch exists.
            Agency.Agency.Instance.Exposure += (this._awareness * this.AwarenessExposureGainFactor) * AgencyUpgradeManager.Instance.GetExposureGain() * this.ExposureGainPerDayFactor;

            // Runs after this day's exposure changes have been added.
            this.Breakdown.DayTick();
        }

        private void MonthTick ()
        {
            // Set when any resource type pays a nonzero amount, to trigger one notification for
            // the month.
            bool hasMadeAnyGains = false;

            foreach(var region in Map.WorldMap.Instance.Regions)
            {
                foreach(Aspect aspect in region.Aspects)
                {
                    // Written straight away for every region, not queued, so CalculateChange later
                    // in this loop adds its offset to the already diminished trend: 0.2 halved to
                    // 0.1 plus 0.05 queues 0.15.
                    aspect.Data.SetPowerTrend(this.PowerTrendChange.CalculateDiminishing(aspect));
                }

                if(region.Branch) 
                {   		
                    // All losses are computed before any dispersion because dispersion reads the
                    // losses of every aspect in the region.
                    this.influenceLosses.Clear();

                    foreach(Aspect aspect in region.Aspects)
                    {
                        float loss = this.IntraRegionInfluenceLoss.Calculate(region, aspect);
                        this.influenceLosses.Add(aspect.Type, loss);
                    }

                    foreach(Aspect aspect in region.Aspects)
                    {
                        float dispersion = this.IntraRegionInfluenceDispersion.Calculate(region, aspect, this.influenceLosses);
                        // Net monthly influence change: what this aspect receives by dispersion
                        // minus what it loses.
                        float influence = -this.influenceLosses[aspect.Type] + dispersion;

                        var change = new AspectChange(aspect);
                        change.Influence = influence;


                        this.Changes.Add(change);
                    }


                    // The totals are shared by all regions, so the first branch region reached
                    // pays out the whole month's sum and zeroes it; later branch regions find 0
                    // for each type.
                    foreach(AspectType type in AspectHelper.AspectTypes)
                    {
                        float gainAmount = this.monthlyResourceGain[type];
                        // Totals at or below 1 are paid out as 1, save a month with none.
                        if(gainAmount != 0f && gainAmount <= 1)
                        {
                            // Example: 0.3 becomes 1, 2.5 stays 2.5, and 0 stays 0.
                            gainAmount = 1;
                        }

                        // Called for every type, including ones with a total of 0.
                        Agency.Agency.Instance.AddResource(type, gainAmount);

                        if(gainAmount != 0f)
                        {
                            hasMadeAnyGains = true;
                        }

                        this.monthlyResourceGain[type] = 0;
                    }
                }

                foreach(Aspect aspect in region.Aspects)
                {
                    var change = new AspectChange(aspect);
                    // Trend changes are queued for every region, branch or not.
                    change.PowerTrend = this.PowerTrendChange.CalculateChange(aspect);
                    this.Changes.Add(change);
                }
            }    

            if(hasMadeAnyGains)
            {
                // The localization key doubles as the information item's identifier.
                Views.WorldView.WorldViewInformationStack.Instance.AddInformation(Localization.Locale.Get(this.LocalizationKey_MonthlyProduction), this.LocalizationKey_MonthlyProduction);
            }

            // Updated after the day ticks have used the old value for the whole month.
            this._awareness += this.ExposureMediaAwarenessFactor * this.AwarenessGainAmountRange.GetRandom();

            foreach(AspectChange change in this.Changes)
            {
                // Influence and trend changes for every region take effect together here.
                change.Apply();
            }

            // Emptied so the next month's queue starts fresh.
            this.Changes.Clear();
        }
    }
}
