/*
 * Decides whether a region's power reaches a minimum in each of five aspects, and produces
 * localized text naming the first one it misses. Check and GetMessage use the same thresholds and
 * order, so the message is empty whenever the check passes.
 */
using System;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
	[Serializable]
    public class OperationPowerCondition : OperationCondition
	{
		public static readonly string MessageKey = "operation.condition.power";

        /// <summary>
        /// Thresholds are compared with &gt;=, so a power equal to the threshold is enough.
        /// </summary>
        public float Economy;
        public float Politics;
        public float Military;
        public float Science;
        public float Media;

		/// <summary>
		/// Checks run Economy, Politics, Military, Science, Media and stop at the first shortfall;
		/// the figure shown is the threshold times 100, rounded, so 0.5 appears as 50.
		/// </summary>
		public override string GetMessage(Region region)
		{
            if (region.GetAspect(AspectType.Economy).Data.Power < Economy)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Economy), Mathf.RoundToInt(100f * Economy));

            if (region.GetAspect(AspectType.Politics).Data.Power < Politics)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Politics), Mathf.RoundToInt(100f * Politics));

            if (region.GetAspect(AspectType.Military).Data.Power < Military)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Military), Mathf.RoundToInt(100f * Military));

            if (region.GetAspect(AspectType.Science).Data.Power < Science)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Science), Mathf.RoundToInt(100f * Science));

            if (region.GetAspect(AspectType.Media).Data.Power < Media)
                return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Media), Mathf.RoundToInt(100f * Media));

            return string.Empty;
		}
        
        public override bool Check(Region region)
        {
            return
                region.GetAspect(AspectType.Economy).Data.Power >= Economy &&
                region.GetAspect(AspectType.Politics).Data.Power >= Politics &&
                region.GetAspect(AspectType.Military).Data.Power >= Military &&
                region.GetAspect(AspectType.Science).Data.Power >= Science &&
                region.GetAspect(AspectType.Media).Data.Power >= Media;
        }
    }
}
