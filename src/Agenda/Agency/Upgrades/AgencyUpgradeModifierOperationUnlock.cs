using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
	public class AgencyUpgradeModifierOperationUnlock : AgencyUpgradeModifier
    {
        /// <summary>
        /// 
        /// </summary>
        [Header("Unlock Tags")]
        public List<string> Tags = new List<string>();
    }
}
