/*
 * Decides whether a region's influence meets a minimum in each of five aspects and, when it does
 * not, builds localized text naming the unmet minimum. Check and GetMessage test the same
 * thresholds in the same order, so an empty message goes with a passing check.
 */
using System;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
    [Serializable]
    public class OperationInfluenceCondition : OperationCondition
    {
        public static readonly string MessageKey = "operation.condition.influence";

        /// <summary>
        /// Each threshold is compared with &gt;=, so an influence equal to it passes, and a
        /// threshold left at 0 passes for any influence of 0 or more.
        /// </summary>
        public float EconomyInfluence;
        public float PoliticsInfluence;
        public float MilitaryInfluence;
        /// <summary>
        /// This threshold is tested against the Science aspect.
        /// </summary>
        public float TechnologyInfluence;
        public float MediaInfluence;

        /// <summary>
        /// Only the first unmet threshold, in the order Economy, Politics, Military, Science,
        /// Media, is reported; the number shown is the threshold times 100, rounded, so 0.25
        /// appears as 25.
        /// </summary>
        public override string GetMessage(Region region)
        {
            if (region.GetAspect(AspectType.Economy).Data.Influence < EconomyInfluence)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Economy), Mathf.RoundToInt(100f * EconomyInfluence));
            
            if (region.GetAspect(AspectType.Politics).Data.Influence < PoliticsInfluence)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Politics), Mathf.RoundToInt(100f * PoliticsInfluence));
            
            if (region.GetAspect(AspectType.Military).Data.Influence < MilitaryInfluence)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Military), Mathf.RoundToInt(100f * MilitaryInfluence));

            if (region.GetAspect(AspectType.Science).Data.Influence < TechnologyInfluence)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Science), Mathf.RoundToInt(100f * TechnologyInfluence));

            if (region.GetAspect(AspectType.Media).Data.Influence < MediaInfluence)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Media), Mathf.RoundToInt(100f * MediaInfluence));
            
            return string.Empty;
        }

        public override bool Check(Region region)
        {
            return
                region.GetAspect(AspectType.Economy).Data.Influence >= EconomyInfluence &&
                region.GetAspect(AspectType.Politics).Data.Influence >= PoliticsInfluence &&
                region.GetAspect(AspectType.Military).Data.Influence >= MilitaryInfluence &&
                region.GetAspect(AspectType.Science).Data.Influence >= TechnologyInfluence &&
                region.GetAspect(AspectType.Media).Data.Influence >= MediaInfluence;
        }
    }
}
