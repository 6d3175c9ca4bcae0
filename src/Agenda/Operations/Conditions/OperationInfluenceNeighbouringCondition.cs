/*
 * Passes a region when at least one region that has a branch and counts it as a neighbour meets
 * all five influence thresholds. The neighbour list is rebuilt from every region on the world map
 * on each call, and GetMessage builds it once itself and again through Check. The message is empty
 * exactly when Check passes; otherwise it names a threshold that a neighbour misses.
 */
using System;
using System.Collections.Generic;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
    [Serializable]
    public class OperationInfluenceNeighbouringCondition : OperationCondition
    {
        public static readonly string MessageKey = "operation.condition.influence_other_regions";

        /// <summary>
        /// Thresholds apply to each neighbour on its own; influence is never summed or averaged
        /// across neighbours, and TechnologyInfluence is compared with the Science aspect.
        /// </summary>
        public float EconomyInfluence;
        public float PoliticsInfluence;
        public float MilitaryInfluence;
        public float TechnologyInfluence;
        public float MediaInfluence;

        public override string GetMessage(Region region)
        {
            List<Region> regionsWithBranch = GetNeighborRegionsWithBranches(region);

            // Checking first means the loop below runs only when no neighbour passes, so every
            // listed neighbour fails at least one threshold and the loop returns on the first
            // neighbour.
            if (Check(region))
            {
                return string.Empty;
            }
                
            // The text names the first neighbour's first unmet aspect, which another neighbour may
            // meet: if neighbour A lacks Economy and B lacks only Media, Economy is reported.
            for (int i = 0; i < regionsWithBranch.Count; i++)
            {
                Region r = regionsWithBranch[i];

                if (r.GetAspect(AspectType.Economy).Data.Influence < EconomyInfluence)
                    return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Economy), Mathf.RoundToInt(100f * EconomyInfluence));

                if (r.GetAspect(AspectType.Politics).Data.Influence < PoliticsInfluence)
                    return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Politics), Mathf.RoundToInt(100f * PoliticsInfluence));

                if (r.GetAspect(AspectType.Military).Data.Influence < MilitaryInfluence)
                    return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Military), Mathf.RoundToInt(100f * MilitaryInfluence));

                if (r.GetAspect(AspectType.Science).Data.Influence < TechnologyInfluence)
                    return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Science), Mathf.RoundToInt(100f * TechnologyInfluence));

                if (r.GetAspect(AspectType.Media).Data.Influence < MediaInfluence)
                    return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Media), Mathf.RoundToInt(100f * MediaInfluence));
            }
            // No neighbour has a branch: the first aspect's threshold is reported.
            return Locale.Get(MessageKey, AspectHelper.GetAspect(AspectType.Economy), Mathf.RoundToInt(100f * EconomyInfluence));
        }

        public override bool Check(Region region)
        {
            List<Region> regionsWithBranch = GetNeighborRegionsWithBranches(region);
            // Starting false makes an empty neighbour list fail the condition.
            bool check = false;
            for (int i = 0; i < regionsWithBranch.Count; i++)
            {
                Region r = regionsWithBranch[i];
                check =
                    r.GetAspect(AspectType.Economy).Data.Influence >= EconomyInfluence &&
                    r.GetAspect(AspectType.Politics).Data.Influence >= PoliticsInfluence &&
                    r.GetAspect(AspectType.Military).Data.Influence >= MilitaryInfluence &&
                    r.GetAspect(AspectType.Science).Data.Influence >= TechnologyInfluence &&
                    r.GetAspect(AspectType.Media).Data.Influence >= MediaInfluence;

                if (check)
                    break;
            }

            return check;
        }

        /// <summary>
        /// Tests neighbourhood from the other region's side: a region is kept when its own
        /// NeighborRegions contains the given region and its Branch is true.
        /// </summary>
        private List<Region> GetNeighborRegionsWithBranches(Region region)
        {
            List<Region> returnList = new List<Region>();
            for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
            {
                Region r = WorldMap.Instance.Regions[i];
                if (r.NeighborRegions.Contains(region) && r.Branch)
                {
                    returnList.Add(r);
                }
            }
            return returnList;
        }
    }
}
