using System;

namespace Advance.Unity.Utilities
{
    /// <summary>
    /// A float range set in the inspector.
    /// </summary>
    [Serializable]
    public class RangeFloat
    {
        public float Min;
        public float Max;

        public RangeFloat()
        {
        }

        public RangeFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Average
        {
            get { return (Min + Max) / 2f; }
        }

        /// <summary>
        /// A random value from Min to Max, both included.
        /// </summary>
        public float GetRandom()
        {
            return UnityEngine.Random.Range(Min, Max);
        }

        /// <summary>
        /// Adds both bounds: (1, 2) + (0.5, 1) is (1.5, 3).
        /// </summary>
        public static RangeFloat operator +(RangeFloat a, RangeFloat b)
        {
            return new RangeFloat(a.Min + b.Min, a.Max + b.Max);
        }
    }
}
