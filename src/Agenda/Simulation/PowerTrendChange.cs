/*
 * Turns an aspect's current power trend into a new value from two serializable random ranges:
 * ChangeRange adds a random offset and DiminishingRange multiplies by a random factor.
 */
using UnityEngine;
using Agenda.Aspects;
using System;

namespace Agenda.Simulation
{
    [Serializable]
    public class PowerTrendChange 
    {
        public Vector2 ChangeRange;
        public Vector2 DiminishingRange;

        public float CalculateChange (Aspect aspect)
        {
            // Float Random.Range includes both ends, so a trend of 0.2 with ChangeRange (-0.1,
            // 0.1) yields a value from 0.1 to 0.3.
            return aspect.Data.PowerTrend + UnityEngine.Random.Range(this.ChangeRange.x, this.ChangeRange.y);
        }

        public float CalculateDiminishing (Aspect aspect)
        {
            return aspect.Data.PowerTrend * UnityEngine.Random.Range(this.DiminishingRange.x, this.DiminishingRange.y);
        }
    }
}
