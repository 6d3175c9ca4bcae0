using System;
using System.Collections.Generic;
using UnityEngine;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Regions;

namespace Agenda.Rebellion
{
    /// <summary>
    /// An exposure threshold. Once exposure reaches it, a box tells the player; closing the box
    /// applies the point, which starts rebellions in branch regions.
    /// </summary>
    [Serializable]
    public class RebellionPoint
    {
        public string TitleKey;
        public string MessageKey;
        public Sprite Image;

        [Range(0, 1)]
        public float Exposure = 0.25f;

        /// <summary>
        /// Number of branch regions, not yet in rebellion, chosen at random to rebel.
        /// </summary>
        public int RebellingRegionCount = 1;

        [HideInInspector]
        public bool IsReached;

        public string Title { get { return Locale.Get(TitleKey); } }
        public string Message { get { return Locale.Get(MessageKey); } }

        public void Apply()
        {
            string tagId = RebellionManager.Instance.RebellionTagId;
            List<Region> regions = WorldMap.Instance.GetRegionsWithBranches().FindAll(r => !r.HasTag(tagId));
            for (int i = 0; i < RebellingRegionCount && regions.Count > 0; i++)
            {
                Region region = regions[UnityEngine.Random.Range(0, regions.Count)];
                regions.Remove(region);
                RegionTagManager.Instance.AddTagToRegion(tagId, region);
            }
        }
    }
}
