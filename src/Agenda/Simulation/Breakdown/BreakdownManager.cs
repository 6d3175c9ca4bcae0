using System;
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Regions;
using Agenda.WorldActivity;

namespace Agenda.Simulation.Breakdown
{
    /// <summary>
    /// Breaks down aspects whose power falls too low. Every day, in every region, an aspect whose
    /// power is below EnterThreshold breaks down and one in breakdown whose power rose above
    /// ExitThreshold recovers. A region is in breakdown while any of its aspects is, and shows one
    /// marker listing them.
    /// </summary>
    [Serializable]
    public class BreakdownManager
    {
        public float EnterThreshold = 0.01f;
        public float ExitThreshold = 0.1f;

        /// <summary>
        /// Raised when a region enters breakdown (its first aspect breaks down).
        /// </summary>
        public SafeEvent<Region> OnBreakdownStarted = new SafeEvent<Region>();

        [NonSerialized]
        private Dictionary<Region, RegionBreakdownDisplay> _displays = new Dictionary<Region, RegionBreakdownDisplay>();

        public void DayTick()
        {
            foreach (Region region in WorldMap.Instance.Regions)
            {
                RegionBreakdownDisplay display;
                _displays.TryGetValue(region, out display);
                bool wasInBreakdown = region.IsInBreakdown;

                foreach (Aspect aspect in region.Aspects)
                {
                    bool isBrokenDown = display != null && display.AspectTypesInBackground.Contains(aspect.Type);
                    if (!isBrokenDown && aspect.Data.Power < EnterThreshold)
                    {
                        if (display == null)
                        {
                            display = WorldActivityDisplayManager.Instance.SpawnBreakdownPrefab(region, aspect.Type);
                            _displays[region] = display;
                        }
                        else
                        {
                            display.AddBreakdown(aspect.Type);
                        }
                    }
                    else if (isBrokenDown && aspect.Data.Power > ExitThreshold)
                    {
                        display.RemoveBreakdown(aspect.Type);
                    }
                }

                region.IsInBreakdown = display != null && display.AspectsInBreakdown > 0;
                if (region.IsInBreakdown && !wasInBreakdown)
                {
                    OnBreakdownStarted.Invoke(region);
                }
            }
        }
    }
}
