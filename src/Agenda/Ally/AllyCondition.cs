/*
 * Tests one aspect of a region against a threshold: power when IsPower is set, influence
 * otherwise, passing when the value is at least MinValue.
 */
using System;
using Agenda.Aspects;
using Agenda.Regions;

namespace Agenda.Ally
{
    [Serializable]
    public class AllyCondition
    {
        public AspectType AspectType;
        public float MinValue;
        public bool IsPower = true;

        public bool IsValid(Region region)
        {
            if (IsPower)
            {
                return region.GetAspect(AspectType).Data.Power >= MinValue;
            }
            return region.GetAspect(AspectType).Data.Influence >= MinValue;
        }
    }
}
