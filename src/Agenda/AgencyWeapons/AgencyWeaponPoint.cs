using System;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.AgencyWeapons
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class AgencyWeaponPoint
    {
        /// <summary>
        /// 
        /// </summary>
        public bool IsReached;

        /// <summary>
        /// 
        /// </summary>
        public AgencyWeaponPointUI UI;

        /// <summary>
        /// 
        /// </summary>
        [Range(0, 1)]
        public float Influence = 0.1f;
    }
}
