/*
 * Sets each aspect's power in the region once when the game starts, then removes itself. Either a
 * custom list supplies percentages in the order of the region's aspects, or each aspect's range
 * enum is turned into a randomised power by RegionStartingValuesManager.
 */
using UnityEngine;
using Agenda.Regions;
using Agenda.Aspects;
using System.Collections.Generic;
using Advance.Unity.Utilities;

namespace Agenda.Simulation.Setup
{
    /// <summary>
    /// Sets starting values to each aspect in a region
    /// </summary>
    [RequireComponent(typeof(Region))]
    public class RegionStartingValues : MonoBehaviour 
    {
        [Header("Economy")]
        public RegionStartingValueRange EconomyPower; 

        [Header("Media")]
        public RegionStartingValueRange MediaPower; 

        [Header("Politics")]
        public RegionStartingValueRange PoliticsPower; 

        [Header("Military")]
        public RegionStartingValueRange MilitaryPower; 

        [Header("Science")]
        public RegionStartingValueRange SciencePower; 

        /// <summary>
        /// When set, CustomPowerValues replaces the five range fields entirely.
        /// </summary>
        public bool IsUsingCustomValues;
        /// <summary>
        /// Percentages matched to region.Aspects by index, so 45 becomes a power of 0.45; the list
        /// needs at least as many entries as the region has aspects.
        /// </summary>
        public List<float> CustomPowerValues = new List<float>();

        private Region region;

        void Start ()
        {
            // Reads the Region here rather than caching it earlier; RequireComponent ensures one
            // exists on this object.
            this.region = this.GetComponent<Region>();

            if(this.IsUsingCustomValues)
            {
                for (int i = 0; i < this.region.Aspects.Count; i++)
                {
                    // Entry i goes to whichever aspect sits at index i in the region's list, not
                    // to a named type.
                    this.region.Aspects[i].Data.SetPower(this.CustomPowerValues[i] * .01f);
                }
            }
            else
            {
                var economy = this.region.GetAspect(AspectType.Economy);
                // Depends on RegionStartingValuesManager.Instance, which that manager sets in its
                // Awake.
                economy.Data.SetPower(RegionStartingValuesManager.Instance.GetAspectPowerValue(this.EconomyPower));

                var media = this.region.GetAspect(AspectType.Media);
                media.Data.SetPower(RegionStartingValuesManager.Instance.GetAspectPowerValue(this.MediaPower));

                var politics = this.region.GetAspect(AspectType.Politics);
                politics.Data.SetPower(RegionStartingValuesManager.Instance.GetAspectPowerValue(this.PoliticsPower));

                var military = this.region.GetAspect(AspectType.Military);
                military.Data.SetPower(RegionStartingValuesManager.Instance.GetAspectPowerValue(this.MilitaryPower));

                var science = this.region.GetAspect(AspectType.Science);
                science.Data.SetPower(RegionStartingValuesManager.Instance.GetAspectPowerValue(this.SciencePower));
            }

            // Removes only this component, not the region, so starting values are applied exactly
            // once.
            Destroy(this);
        }
    }
}
