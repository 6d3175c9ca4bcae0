/*
 * Marks a reached influence point: Activate recolors its arrow with ActiveColor, and nothing here
 * sets the color back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.AgencyWeapons
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyWeaponPointUI : MonoBehaviour
    {
        /// <summary>
        /// 
        /// </summary>
        public Image Arrow;

        /// <summary>
        /// 
        /// </summary>
        public Color ActiveColor = Color.white;

        /// <summary>
        /// 
        /// </summary>
        public void Activate()
        {
            Arrow.color = ActiveColor;
        }
    }
}
