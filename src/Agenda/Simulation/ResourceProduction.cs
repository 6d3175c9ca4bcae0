/*
 * Computes an aspect's daily resource output as (influence × power) raised to a per-type exponent,
 * then scaled by a per-type scale and a difficulty factor. The two private lookups pick the
 * exponent and scale from the aspect's type, so each of the five aspect types produces its own
 * resource with its own curve.
 */
using UnityEngine;
using Agenda.Aspects;
using System;

namespace Agenda.Simulation
{
    [Serializable]
    public class ResourceProduction 
    {
        [Header("Daily Resource Exponents")]
        public float MoneyExponent;
        public float ForceExponent, ConnectionsExponent, TechnologyExponent, InformationExponent;
        
        [Header("Daily Resource Scales")]
        public float MoneyScale;
        public float ForceScale, ConnectionsScale, TechnologyScale, InformationScale;
       
        [Header("Difficulty Scale")]
        public float DifficultyResourceProductionScaleFactor;

        public float Calculate (Aspect aspect)
        {
            // Example: influence 0.5 and power 0.8 give a base of 0.4; with exponent 2 that is
            // 0.16, and with difficulty factor 1 and scale 10 the result is 1.6.
            return Mathf.Pow(aspect.Data.Influence * aspect.Data.Power, this.GetResourceExponent(aspect.Type)) * this.DifficultyResourceProductionScaleFactor * this.GetResourceScale(aspect.Type);
        }

        /// <summary>
        /// Maps each aspect type to the scale of the resource it produces: Economy to money, Media
        /// to information, Military to force, Politics to connections and Science to technology.
        /// </summary>
        private float GetResourceScale (AspectType type)
        {
            switch (type)
            {
            case AspectType.Economy:
                return this.MoneyScale;   
            case AspectType.Media:
                return this.InformationScale;
            case AspectType.Military:
                return this.ForceScale;                
            case AspectType.Politics:
                return this.ConnectionsScale;
            case AspectType.Science:
                return this.TechnologyScale;
            }

            // A type outside the five cases gets scale 0, so Calculate returns 0 for it whatever
            // the exponent.
            return 0;
        }

        /// <summary>
        /// Uses the same type-to-resource pairing as GetResourceScale, so the two lookups must be
        /// kept in step when a type is added.
        /// </summary>
        private float GetResourceExponent (AspectType type)
        {
            switch(type)
            {
            case AspectType.Economy:
                return this.MoneyExponent;
            case AspectType.Media:
                return this.InformationExponent;
            case AspectType.Military:
                return this.ForceExponent;
            case AspectType.Politics:
                return this.ConnectionsExponent;
            case AspectType.Science:
                return this.TechnologyExponent;
            }

            // Exponent 0 makes the power term 1, but the matching scale of 0 still zeroes the
            // result.
            return 0;
        }
    }
}
