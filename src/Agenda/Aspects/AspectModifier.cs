/*
 * Applies a change to one value of one region aspect over a number of ticks, or on every tick
 * without end. Each Tick first checks region tags that can cancel the modifier, resolves the
 * Aspect from Region on the first call, draws a random amount from TotalChangeRange, spreads it
 * over Duration, scales it by agency upgrades and, for influence, by the region's power, and then
 * applies it. Once a positive Duration has run out, Remove clears the listed tags and sets Active
 * to false. Clone returns a copy with no region and a zero count, so a Region must be assigned
 * before its first Tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Advance.Unity.Utilities;
using Agenda.Regions;
using Agenda.Agency.Upgrades;
using Agenda.WorldActivity;
using Agenda.Map;
using Agenda.Simulation;

namespace Agenda.Aspects
{
    [Serializable]
    public class AspectModifier
    {
        [HideInInspector]
        public bool Active;

        [HideInInspector]
        public Region Region;

        [Header("Modifier")]
        public AspectType Type;
        /// <summary>
        /// Selects which AspectData value the modifier changes.
        /// </summary>
        public AspectDataType Data;

        /// <summary>
        /// False until FirstTick resolves Aspect from Region. The parameterised constructor sets it
        /// and Active true without resolving Aspect, so SetAspect has to run before Tick on such
        /// instances.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Positive: the drawn total is split over this many ticks and the modifier then removes
        /// itself. Negative: the full drawn amount is applied on every tick and it never expires.
        /// Zero is corrected to 1 on the next tick.
        /// </summary>
        public int Duration;
        /// <summary>
        /// Ticks applied so far; the parameterised constructor can start it at a non-zero count.
        /// </summary>
        private int currentDuration;

        public int CurrentDuration
        {
            get { return currentDuration; }
        }

        [Tooltip("Region tags that remove this modifier if not present")]
        public List<string> RemovedByRegionTags = new List<string>();

        [Tooltip("Region tags that remove this modifier if present")]
        public List<string> RemovedByRegionTagsPresent = new List<string>();

        [Tooltip("Region tags that are removed when this modifier is removed")]
        public List<string> RemovesRegionTags = new List<string>();

        [Tooltip("Region tags that are removed when this modifier is applied")]
        public List<string> RemovesRegionTagsOnApply = new List<string>();

        /// <summary>
        /// With a positive Duration this is the range for the total over the whole run, not for
        /// each tick.
        /// </summary>
        public RangeFloat TotalChangeRange;

        #region Setters / Getters

        private Aspect Aspect;

        /// <summary>
        /// Reading an unlisted data type gives NaN; writing one is ignored. Writing replaces the
        /// value through the matching Set method, with clamping for influence and power.
        /// </summary>
        float Value
        {
            get
            {
                if (Data == AspectDataType.Influence)
                {
                    return Aspect.Data.Influence;
                }
                else if (Data == AspectDataType.Power)
                {
                    return Aspect.Data.Power;
                }
                else if (Data == AspectDataType.PowerTrend)
                {
                    return Aspect.Data.PowerTrend;
                }
                return float.NaN;
            }
            set
            {
                if (Data == AspectDataType.Influence)
                {
                    Aspect.Data.SetInfluence(value);
                }
                else if (Data == AspectDataType.PowerTrend)
                {
                    Aspect.Data.SetPowerTrend(value);
                }
                else if (Data == AspectDataType.Power)
                {
                    Aspect.Data.SetPower(value);
                }
            }
        }

        #endregion

        public AspectModifier() { }

        /// <summary>
        /// The tag lists are stored as passed, not copied, and RemovesRegionTagsOnApply keeps its
        /// empty default.
        /// </summary>
        public AspectModifier(
            AspectType type,
            AspectDataType data,
            int duration,
            int expiredDuration,
            float minChangeRange,
            float maxChangeRange,
            List<string> removedByRegionTags,
            List<string> removedByRegionTagsPresent,
            List<string> removesRegionTags)
        {
            Type = type;
            Data = data;
            initialized = true;
            Active = true;
            Duration = duration;
            currentDuration = expiredDuration;
            TotalChangeRange = new RangeFloat(minChangeRange, maxChangeRange);
            RemovedByRegionTags = removedByRegionTags;
            RemovedByRegionTagsPresent = removedByRegionTagsPresent;
            RemovesRegionTags = removesRegionTags;
        }

        /// <summary>
        /// Removes the region tags listed in RemovesRegionTagsOnApply.
        /// </summary>
        public void FirstApply()
        {
            for (int i = 0; i < RemovesRegionTagsOnApply.Count; i++)
            {
                Region.RemoveTag(RemovesRegionTagsOnApply[i]);
            }
        }

        private void FirstTick()
        {
            Aspect = Region.GetAspect(Type);
            Active = true;
            initialized = true;
        }

        public void Tick()
        {
            // The tag checks run before the first-tick setup, so a modifier can be removed before
            // its Aspect is ever resolved.
            if (RemovedByRegionTags.Count > 0 || RemovedByRegionTagsPresent.Count > 0)
            {
                bool isRuledOutByRegionTags = false;

                // One missing required tag is enough to remove the modifier. The forbidden-tag
                // list is only checked when all required tags are present.
                for (int i = 0; i < RemovedByRegionTags.Count; i++)
                {
                    if (!Region.HasTag(RemovedByRegionTags[i]))
                    {
                        isRuledOutByRegionTags = true;
                        break;
                    }
                }

                if (!isRuledOutByRegionTags)
                {
                    for (int i = 0; i < RemovedByRegionTagsPresent.Count; i++)
                    {
                        if (Region.HasTag(RemovedByRegionTagsPresent[i]))
                        {
                            isRuledOutByRegionTags = true;
                            break;
                        }
                    }
                }

                if (isRuledOutByRegionTags)
                {
                    Debug.Log("Modifier removed due to region tags");
                    Remove();
                    return;
                }
            }

            if (!initialized)
            {
                FirstTick();
            }
            // Keeps the division by Duration below from using zero.
            if (Duration == 0)
            {
                Debug.LogError("Duration is " + Duration + ", setting to 1");
                Duration = 1;
            }

            // For example, a range of 0.1 to 0.3 drawn as 0.2 with Duration 10 gives 0.02 for this
            // tick before scaling.
            float changeAmount = TotalChangeRange.GetRandom();
            // if the duration is positive, the value should be split between each day (and be lower)
            if (Duration > 0)
            {
                changeAmount /= Duration;
            }

            if (Data == AspectDataType.Influence)
            {
                changeAmount *= AgencyUpgradeManager.Instance.GetInfluenceGainPerAspect(Type);

                Simulation.Simulation simulation = Simulation.Simulation.Instance;
                // InverseLerp clamps the region's power to 0..1 between the two limits, and Lerp
                // maps that onto the scale range; a power exactly halfway between the limits uses
                // the midpoint of the two scales.
                float affectionNormalized = Mathf.InverseLerp(
                  simulation.MinimumPowerForAffection,
                  simulation.MaximumPowerForAffection,
                  Region.Power
                );
                float influenceMultiplier = Mathf.Lerp(
                  simulation.MinimumPowerInfluenceScale,
                  simulation.MaximumPowerInfluenceScale,
                  affectionNormalized
                );
                Aspect.Data.AddInfluence(influenceMultiplier * changeAmount);
            }
            else if (Data == AspectDataType.Power)
            {
                changeAmount *= AgencyUpgradeManager.Instance.GetPowerGainPerAspect(Type);
                Aspect.Data.AddPower(changeAmount);
            }
            else if (Data == AspectDataType.PowerTrend)
            {
                changeAmount *= AgencyUpgradeManager.Instance.GetPowerTrendGainPerAspect(Type);
                // Reads the current trend and writes back the sum, so the trend builds up across
                // ticks.
                Value += changeAmount;
            }

            currentDuration++;

            // negative duration means we never expire
            if (Duration > 0 && currentDuration >= Duration)
            {
                Remove();
            }
        }

        /// <summary>
        /// Called when the duration has been met.
        /// </summary>
        private void Remove()
        {
            for (int i = 0; i < RemovesRegionTags.Count; i++)
            {
                Region.RemoveTag(RemovesRegionTags[i]);
            }
            Active = false;
        }

        /// <summary>
        /// Set the aspect parameter from the Region
        /// </summary>
        public void SetAspect()
        {
            // Needed for instances built with the parameterised constructor, which skip FirstTick.
            Aspect = Region.GetAspect(Type);
        }

        /// <summary>
        /// Returns a clone of the AspectModifier, with the current duration set to 0
        /// </summary>
        /// <returns>The clone.</returns>
        public AspectModifier Clone()
        {
            // The tag lists are copied element by element and the range is rebuilt, so changes to
            // the clone leave the original untouched. With initialized false, the first Tick
            // resolves the Aspect from whichever Region has been assigned.
            AspectModifier clone = new AspectModifier();

            clone.Active = false;
            clone.Region = null;
            clone.Type = Type;
            clone.Data = Data;
            clone.initialized = false;
            clone.Duration = Duration;
            clone.currentDuration = 0;
            clone.TotalChangeRange = new RangeFloat(TotalChangeRange.Min, TotalChangeRange.Max);

            clone.RemovedByRegionTags = new List<string>();
            for (int i = 0; i < RemovedByRegionTags.Count; i++)
            {
                clone.RemovedByRegionTags.Add(RemovedByRegionTags[i]);
            }

            clone.RemovedByRegionTagsPresent = new List<string>();
            for (int i = 0; i < RemovedByRegionTagsPresent.Count; i++)
            {
                clone.RemovedByRegionTagsPresent.Add(RemovedByRegionTagsPresent[i]);
            }

            clone.RemovesRegionTags = new List<string>();
            for (int i = 0; i < RemovesRegionTags.Count; i++)
            {
                clone.RemovesRegionTags.Add(RemovesRegionTags[i]);
            }

            clone.RemovesRegionTagsOnApply = new List<string>();
            for (int i = 0; i < RemovesRegionTagsOnApply.Count; i++)
            {
                clone.RemovesRegionTagsOnApply.Add(RemovesRegionTagsOnApply[i]);
            }

            return clone;
        }
    }
}
