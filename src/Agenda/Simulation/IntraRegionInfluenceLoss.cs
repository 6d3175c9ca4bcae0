using System;
using Agenda.Aspects;
using Agenda.Regions;

namespace Agenda.Simulation
{
    /// <summary>
    /// The influence an aspect of a branch region loses each month.
    /// </summary>
    [Serializable]
    public class IntraRegionInfluenceLoss
    {
        /// <summary>
        /// Share of the aspect's influence lost per month.
        /// </summary>
        public float InfluenceLossFactor = 0.05f;

        /// <summary>
        /// The monthly loss, 0 or more: influence × InfluenceLossFactor. For example, influence
        /// 0.4 and factor 0.05 lose 0.02.
        /// </summary>
        public float Calculate(Region region, Aspect aspect)
        {
            return Math.Max(0f, aspect.Data.Influence * InfluenceLossFactor);
        }
    }
}
