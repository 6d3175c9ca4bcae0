/*
 * Models one aspect of a region as influence and power, each clamped to 0..1, plus an unclamped
 * power trend. An AspectChange collects optional values and applies only the ones that are set:
 * influence and power are added, while the trend replaces the old trend. DayTick adds the trend to
 * a running total and MonthTick folds that total into power, so the trend moves power once a
 * month. AspectHelper lists the five aspect types and maps each to a UI colour slot and to
 * localized resource and aspect names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Advance.Unity.UI.Theme;
using Agenda.Agency.Upgrades;
using Agenda.Simulation;
using Agenda.Regions;
using Agenda.Localization;

namespace Agenda.Aspects
{
    [Serializable]
    public class Aspect
    {
        [HideInInspector]
        public string Name;

        public AspectType Type;

        public AspectData Data;

        /// <summary>
        /// Sum of daily trends since the last month tick; for example, a trend of 0.01 over 30 days
        /// adds 0.3 to power at MonthTick.
        /// </summary>
        public float AccumulatedPowerTrend;

        public Aspect(AspectType type)
        {
            Type = type;
            // The enum member's name as text.
            Name = type.ToString();
            Data = new AspectData();
        }

        /// <summary>
        /// Null fields are skipped. Influence and power are added to the current values, while the
        /// trend is set outright.
        /// </summary>
        public void ApplyChanges(AspectChange change)
        {
            if (change.Influence.HasValue)
            {
                Data.AddInfluence(change.Influence.Value);
            }
            if (change.Power.HasValue)
            {
                Data.AddPower(change.Power.Value);
            }
            if (change.PowerTrend.HasValue)
            {
                Data.SetPowerTrend(change.PowerTrend.Value);
            }
        }

        public void DayTick()
        {
            AccumulatedPowerTrend += Data.PowerTrend;
        }

        public void MonthTick()
        {
            // Clamping applies to the total, so power 0.9 plus an accumulated 0.3 ends at 1, and
            // the excess is lost.
            Data.AddPower(AccumulatedPowerTrend);
            AccumulatedPowerTrend = 0;
        }
    }

    public class AspectChange
    {
        public Aspect Aspect;
        /// <summary>
        /// Null leaves the matching value unchanged when the change is applied.
        /// </summary>
        public float? Influence;
        public float? Power;
        public float? PowerTrend;

        public AspectChange(Aspect aspect)
        {
            Aspect = aspect;
        }

        public void Apply()
        {
            Aspect.ApplyChanges(this);
        }
    }

    [Serializable]
    public class AspectData
    {
        [SerializeField]
        private float influence;
        public float Influence
        {
            get { return influence; }
            // Every set and add goes through this clamp; for example, SetInfluence(1.5) stores 1
            // and AddInfluence(-0.2) on 0.1 stores 0.
            private set { influence = Mathf.Clamp01(value); }
        }

        [SerializeField]
        private float power;
        public float Power
        {
            get { return power; }
            private set { power = Mathf.Clamp01(value); }
        }

        [SerializeField]
        private float powerTrend;
        public float PowerTrend
        {
            get { return powerTrend; }
            // Unlike influence and power, the trend is not clamped and may be negative.
            private set { powerTrend = value; }
        }

        public void SetInfluence(float value)
        {
            Influence = value;
        }

        public void AddInfluence(float value)
        {
            Influence += value;
        }

        public void SetPower(float value)
        {
            Power = value;
        }

        public void AddPower(float value)
        {
            Power += value;
        }

        public void SetPowerTrend(float value)
        {
            PowerTrend = value;
        }

        public void AddPowerTrend(float value)
        {
            PowerTrend += value;
        }
    }

    public static class AspectHelper
    {
        /// <summary>
        /// GetRandomAspectType picks from these five with equal chance, because the integer
        /// Random.Range excludes its upper bound.
        /// </summary>
        public static readonly List<AspectType> AspectTypes = new List<AspectType> {
            AspectType.Economy,
            AspectType.Politics,
            AspectType.Military,
            AspectType.Science,
            AspectType.Media
        };

        public static AspectType GetRandomAspectType()
        {
            return AspectTypes[UnityEngine.Random.Range(0, AspectTypes.Count)];
        }

        public static UIColorElementType ColorElementTypeFromAspectType(AspectType type)
        {
            switch (type)
            {
                case AspectType.Economy: return UIColorElementType.AspectEconomy;
                case AspectType.Military: return UIColorElementType.AspectMilitary;
                case AspectType.Politics: return UIColorElementType.AspectPolitics;
                case AspectType.Science: return UIColorElementType.AspectScience;
                case AspectType.Media: return UIColorElementType.AspectMedia;
                // Any other value falls back to the science colour.
                default: return UIColorElementType.AspectScience;
            }
        }

        public static string GetResource(AspectType type)
        {
            switch (type)
            {
                case AspectType.Economy: return Locale.Get("aspect.economy.resource");
                case AspectType.Media: return Locale.Get("aspect.media.resource");
                case AspectType.Military: return Locale.Get("aspect.military.resource");
                case AspectType.Politics: return Locale.Get("aspect.politics.resource");
                case AspectType.Science: return Locale.Get("aspect.science.resource");
                // Unlisted types return an empty string instead of a localized name.
                default: return string.Empty;
            }
        }

        public static string GetAspect(AspectType type)
        {
            switch (type)
            {
                case AspectType.Economy: return Locale.Get("aspect.economy.name");
                case AspectType.Media: return Locale.Get("aspect.media.name");
                case AspectType.Military: return Locale.Get("aspect.military.name");
                case AspectType.Politics: return Locale.Get("aspect.politics.name");
                case AspectType.Science: return Locale.Get("aspect.science.name");
                default: return string.Empty;
            }
        }
    }
}
