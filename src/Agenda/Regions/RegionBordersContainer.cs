using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Regions
{
    /// <summary>
    /// Editor aid: collects the border points generated per region (IntermediateRegionBorders)
    /// while ShouldStoreBorders is set.
    /// </summary>
    public class RegionBordersContainer : MonoBehaviour
    {
        public static RegionBordersContainer Instance;

        public bool ShouldStoreBorders;

        public Dictionary<RegionName, IntermediateRegionBorders> RegionBorders = new Dictionary<RegionName, IntermediateRegionBorders>();

        void Awake()
        {
            Instance = this;
        }
    }
}
