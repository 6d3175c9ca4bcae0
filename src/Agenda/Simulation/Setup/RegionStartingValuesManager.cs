using UnityEngine;
using System;

namespace Agenda.Simulation.Setup
{
    public class RegionStartingValuesManager : MonoBehaviour 
    {
        public static RegionStartingValuesManager Instance;

        [Header("Aspect Power")]
        public float AspectPowerDeviation;

        void Awake ()
        {
            Instance = this;
        }

        public float GetAspectPowerValue (RegionStartingValueRange range)
        {
            // lastIndex is the number of enum values minus one, so lastIndex + 2 is the count
            // plus one.
            float lastIndex = Enum.GetValues(typeof(RegionStartingValueRange)).Length - 1;
            // Spreads the enum values evenly inside (0, 1) and then adds a random deviation. With
            // five values the bases are 1/6 to 5/6. This assumes the enum values are 0, 1, 2 and
            // so on.
            float power = ((System.Int32)range + 1.0f) / (lastIndex + 2.0f) + UnityEngine.Random.Range(-this.AspectPowerDeviation, this.AspectPowerDeviation);
            // Deviation can push the value past the ends, so it is clamped to [0, 1].
            return Mathf.Clamp01(power);
        }
    }
}
