/*
 * Describes an activatable agency weapon: localized texts, an image, a cooldown and duration
 * counted in ticks, and two lists of modifiers. Apply copies the aspect modifiers onto every
 * branch region and the agency modifiers onto the agency, then announces the activation through
 * AgencyWeaponsManager. AgencyWeaponItem counts the cooldown and duration and calls Expired when
 * the duration ends.
 */
using Agenda.Agency;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Regions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Agenda.AgencyWeapons
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class AgencyWeapon
    {
        /// <summary>
        /// 
        /// </summary>
		[Header("Display")]
        public string NameKey;

        /// <summary>
        /// 
        /// </summary>
        public string DescriptionKey;

        /// <summary>
        /// 
        /// </summary>
        public string Name { get { return Locale.Get(NameKey); } }

        /// <summary>
        /// 
        /// </summary>
        public string Description { get { return Locale.Get(DescriptionKey); } }

        /// <summary>
        /// 
        /// </summary>
        public Sprite Image;

        /// <summary>
        /// Only relevant when generating possible weapons.
        /// </summary>
        public bool IsChosen = false;

        /// <summary>
        /// 
        /// </summary>
		[Header("Aspect Modifiers")]
        public List<AspectModifier> AspectModifiers = new List<AspectModifier>();

        /// <summary>
        /// 
        /// </summary>
		[Header("Agency Modifiers")]
        public List<AgencyModifier> AgencyModifiers = new List<AgencyModifier>();

        /// <summary>
        /// 
        /// </summary>
        [Header("Duration")]
        public int TotalCooldown = 1;

        /// <summary>
        /// 
        /// </summary>
        public int TotalDuration = 1;

        /// <summary>
        /// 
        /// </summary>
        public int TotalCooldownModified { get { return Mathf.RoundToInt(TotalCooldown * AgencyWeaponsManager.Instance.WeaponCooldownFactor); } }

        /// <summary>
        /// 
        /// </summary>
        public virtual void Apply()
        {
            // Apply aspect modifiers to every branch region and add AspectModifier
            for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
            {
                Region region = WorldMap.Instance.Regions[i];
                // Only regions with Branch set receive the aspect modifiers.
                if (region.Branch)
                {
                    for (int j = 0; j < AspectModifiers.Count; j++)
                    {
                        // Each region gets its own clone, so a modifier instance is shared neither
                        // between regions nor with this weapon's list used in later activations.
                        region.AddAspectModifier(AspectModifiers[j].Clone());
                    }
                }
            }

            // Apply agency modifiers and add AgencyModifier
            for (int i = 0; i < AgencyModifiers.Count; i++)
            {
                // The agency modifiers are cloned too, which leaves the weapon's lists unchanged
                // for the next activation.
                Agenda.Agency.Agency.Instance.AddAgencyModifier(AgencyModifiers[i].Clone());
            }

            // Raised after all modifiers are in place, so listeners see the weapon's effects
            // already applied.
            AgencyWeaponsManager.Instance.OnAgencyWeaponActivated.Invoke(this);
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual void Expired()
        {
        }
    }
}
