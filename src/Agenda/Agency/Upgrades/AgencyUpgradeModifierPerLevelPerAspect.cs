/*
 * A per-level modifier that UpdateUpgradeFactors adds, as a percentage, to the ModifierType factor
 * of each aspect in AffectedAspectTypes.
 */
using Agenda.Aspects;
using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyUpgradeModifierPerLevelPerAspect : AgencyUpgradeModifierPerLevel
    {
        /// <summary>
        /// 
        /// </summary>
        [Header("Affection")]
        public AgencyUpgradeModifierType ModifierType;
        public List<AspectType> AffectedAspectTypes = new List<AspectType>();
    }
}
