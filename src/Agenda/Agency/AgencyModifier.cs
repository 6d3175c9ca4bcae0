using System;
using Advance.Unity.Utilities;

namespace Agenda.Agency
{
    /// <summary>
    /// Moves one agency value for Duration day ticks (a negative Duration never ends). When it
    /// starts it rolls Value from TotalChangeRange; while it runs, the factor of its Type is
    /// 1 + the sum of the Values of all running modifiers of that type (never below 0), and for
    /// MaximumActiveOperations the sum, rounded, is added to the base count. For example, a
    /// WarfareEntryTime roll of -0.3 lets wars start after 70% of the entry days.
    /// </summary>
    [Serializable]
    public class AgencyModifier
    {
        public AgencyModifierType Type;
        public int Duration = 1;
        public int CurrentDuration;
        public RangeFloat TotalChangeRange = new RangeFloat();

        /// <summary>
        /// The roll this modifier applies while it runs.
        /// </summary>
        [NonSerialized]
        public float Value;

        /// <summary>
        /// Duration 3 ends on the third day tick, 0 on the first.
        /// </summary>
        public bool IsExpired { get { return Duration >= 0 && CurrentDuration >= Duration; } }

        /// <summary>
        /// Called by Agency when the modifier starts or is loaded.
        /// </summary>
        public void Roll()
        {
            Value = TotalChangeRange.GetRandom();
        }

        /// <summary>
        /// A fresh copy of the template, not yet started.
        /// </summary>
        public AgencyModifier Clone()
        {
            return new AgencyModifier
            {
                Type = Type,
                Duration = Duration,
                TotalChangeRange = new RangeFloat(TotalChangeRange.Min, TotalChangeRange.Max)
            };
        }
    }
}
