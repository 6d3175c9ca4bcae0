/*
 * Keeps the tag templates for the scene behind a static Instance, set in Awake. It hands each
 * region its own copy of a template, either fresh or restored with a saved day count.
 */
using UnityEngine;
using System.Collections.Generic;
using Agenda.Ally;
using Agenda.Map;

namespace Agenda.Regions
{
	public class RegionTagManager : MonoBehaviour
	{
        public static RegionTagManager Instance;

        public List<RegionTag> RegionTags = new List<RegionTag>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns the shared template itself, or a blank tag after a warning when no template has
        /// this ID.
        /// </summary>
        public RegionTag GetTagByID(string id)
        {
            var tag = RegionTags.Find(t => t.ID == id);

            if(tag == null)
            {
                Debug.LogWarning("RegionTag \"" + id + "\" not found!");
                tag = new RegionTag();
            }
            return tag;
        }

        public void AddTagToRegion(string tagID, Region region)
        {
            region.AddTag(new RegionTag(GetTagByID(tagID)));
        }

        /// <summary>
        /// Adds the tag without start events but spawns the ally popup directly. If the region
        /// already holds the ID, AddTag restarts that tag instead.
        /// </summary>
        public void LoadRegionTagToRegion(Region region, string tagID, string additionalTextKey, int expiredDuration)
        {
            RegionTag loadedTag = new RegionTag(GetTagByID(tagID));
            loadedTag.AdditionalTextKey = additionalTextKey;
            loadedTag.OverrideInitialize(expiredDuration);
            region.AddTag(loadedTag, false);

            // Ally part
            if (tagID == AllyManager.Instance.AllyTagID)
            {
                AllyManager.Instance.SpawnAllyPopup(region);
            }
        }
	}
}
