/*
 * Base for modifiers whose value is looked up per upgrade level from an inspector list, where
 * entry 0 belongs to level 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class AgencyUpgradeModifierPerLevel : AgencyUpgradeModifier
    {
        /// <summary>
        /// 
        /// </summary>
		[Header("Values Per Level")]
        public List<float> ValuesPerLevel = new List<float>()
        {
            0
        };

        /// <summary>
        /// 
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public float GetCurrentValue(int level)
        {
            // Level 1 maps to index 0; level 0 or a level beyond the list logs a warning showing
            // the shifted index and contributes 0.
            level--;
            if (level < 0 || level >= ValuesPerLevel.Count)
            {
                Debug.LogWarning("Invalid current level " + level + " out of " + ValuesPerLevel.Count + " values.");
                return 0;
            }

            return ValuesPerLevel[level];
        }
    }
}
