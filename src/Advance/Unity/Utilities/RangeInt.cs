using System;

namespace Advance.Unity.Utilities
{
    /// <summary>
    /// An int range set in the inspector.
    /// </summary>
    [Serializable]
    public class RangeInt
    {
        public int Min;
        public int Max;

        public RangeInt()
        {
        }

        public RangeInt(int min, int max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// A random value from Min to Max, both included: (30, 40) can give 40.
        /// </summary>
        public int GetRandom()
        {
            return UnityEngine.Random.Range(Min, Max + 1);
        }
    }
}
