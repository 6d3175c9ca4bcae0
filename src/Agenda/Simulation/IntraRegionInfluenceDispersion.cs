using System;
using System.Collections.Generic;
using Agenda.Aspects;
using Agenda.Regions;

namespace Agenda.Simulation
{
    /// <summary>
    /// The part of the other aspects' monthly influence losses in a region that flows into an
    /// aspect.
    /// </summary>
    [Serializable]
    public class IntraRegionInfluenceDispersion
    {
        /// <summary>
        /// Share of every loss that is passed on, split evenly over the other aspects.
        /// </summary>
        public float DispersionFactor = 0.5f;

        /// <summary>
        /// DispersionFactor × the other aspects' losses / their number. For example, losses of
        /// 0.02 in the four other aspects and factor 0.5 give 0.5 × 0.08 / 4 = 0.01.
        /// </summary>
        public float Calculate(Region region, Aspect aspect, Dictionary<AspectType, float> losses)
        {
            float otherLosses = 0f;
            int others = 0;
            foreach (KeyValuePair<AspectType, float> loss in losses)
            {
                if (loss.Key != aspect.Type)
                {
                    otherLosses += loss.Value;
                    others++;
                }
            }
            return others == 0 ? 0f : DispersionFactor * otherLosses / others;
        }
    }
}
