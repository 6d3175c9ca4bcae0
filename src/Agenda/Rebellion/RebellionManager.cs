using System.Collections.Generic;
using UnityEngine;
using Advance.Utilities;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Views;
using Agenda.WorldActivity;

namespace Agenda.Rebellion
{
    /// <summary>
    /// Reaches the rebellion points as the agency's exposure passes them, each once, and keeps one
    /// rebellion marker on the map for every region with the rebellion tag.
    /// </summary>
    public class RebellionManager : MonoBehaviour
    {
        public static RebellionManager Instance;

        public string RebellionTagId = "rebellion";

        /// <summary>
        /// In ascending order of Exposure.
        /// </summary>
        public List<RebellionPoint> RebellionPoints = new List<RebellionPoint>();

        public SafeEvent<RebellionPoint> OnRebellionPointReached = new SafeEvent<RebellionPoint>();

        /// <summary>
        /// The highest exposure of this game.
        /// </summary>
        public float MaxExposure { get; set; }

        private Dictionary<Region, RegionRebellionDisplay> _displays = new Dictionary<Region, RegionRebellionDisplay>();

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            Agency.Agency.Instance.OnExposureChanged.AddListener(OnExposureChanged);
            foreach (Region region in WorldMap.Instance.Regions)
            {
                region.OnTagRebellionStarted.AddListener(UpdateDisplay);
                region.OnTagRebellionEnded.AddListener(RemoveDisplay);
                region.OnTagsChanged.AddListener(UpdateDisplay);
            }
        }

        /// <summary>
        /// Every point the new exposure reached for the first time is reached, in list order:
        /// the event fires and its box opens.
        /// </summary>
        private void OnExposureChanged(float oldExposure, float newExposure)
        {
            MaxExposure = Mathf.Max(MaxExposure, newExposure);
            foreach (RebellionPoint point in RebellionPoints)
            {
                if (!point.IsReached && newExposure >= point.Exposure)
                {
                    point.IsReached = true;
                    OnRebellionPointReached.Invoke(point);
                    Interface.Instance.RebellionPointBox(point);
                }
            }
        }

        #region Displays
        /// <summary>
        /// Spawns the marker of a region that has the tag and none yet; removes it once the tag
        /// is gone (tags removed without the end event included).
        /// </summary>
        private void UpdateDisplay(Region region)
        {
            bool hasDisplay = _displays.ContainsKey(region) && _displays[region] != null;
            if (region.HasTag(RebellionTagId) && !hasDisplay)
            {
                _displays[region] = WorldActivityDisplayManager.Instance.SpawnRebellionPrefab(region);
            }
            else if (!region.HasTag(RebellionTagId) && hasDisplay)
            {
                RemoveDisplay(region);
            }
        }

        private void RemoveDisplay(Region region)
        {
            RegionRebellionDisplay display;
            if (_displays.TryGetValue(region, out display))
            {
                _displays.Remove(region);
                if (display != null)
                {
                    display.RemoveDisplay();
                }
            }
        }
        #endregion

        #region Save / Load
        /// <summary>
        /// The length of the leading run of reached points.
        /// </summary>
        public int SaveGetRebellionPointsReached()
        {
            int count = RebellionPoints.FindIndex(p => !p.IsReached);
            return count < 0 ? RebellionPoints.Count : count;
        }

        /// <summary>
        /// Marks the first count points reached at once, with no event or box, so the exposure
        /// restored next does not reach them again.
        /// </summary>
        public void LoadSetRebellionPointsReached(int count)
        {
            for (int i = 0; i < RebellionPoints.Count; i++)
            {
                RebellionPoints[i].IsReached = i < count;
            }
        }
        #endregion
    }
}
