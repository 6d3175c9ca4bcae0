/*
 * Keeps a capped feed of report lines on the world view, with the newest last. Each Report method
 * formats a locale text with the region name and a signed percent. AddInformation then trims the
 * list, instantiates an item under ItemParent and raises OnInformationStackItemAdded with it.
 * _items follows creation order, so index 0 is the oldest live item.
 */
using System.Collections.Generic;
using UnityEngine;
using Advance.Utilities;
using Agenda.Localization;
using Agenda.Regions;

namespace Agenda.Views.WorldView
{
    /// <summary>
    /// The feed of recent events on the world view. Each report adds a localized line as an item
    /// under ItemParent; beyond MaximumItems the oldest goes, and an item goes by itself after
    /// ItemLifetime seconds (0 keeps it).
    /// </summary>
    public class WorldViewInformationStack : MonoBehaviour
    {
        public static WorldViewInformationStack Instance;

        public InformationStackItem ItemPrefab;
        public Transform ItemParent;
        public int MaximumItems = 5;
        public float ItemLifetime = 10f;

        [Header("Localization")]
        public string InfluenceChangeKey = "information_stack.influence_change";
        public string PowerChangeKey = "information_stack.power_change";
        public string PowerTrendChangeKey = "information_stack.power_trend_change";
        public string OpenBranchKey = "information_stack.open_branch";
        public string ExposureChangeKey = "information_stack.exposure_change";

        public SafeEvent<InformationStackItem> OnInformationStackItemAdded = new SafeEvent<InformationStackItem>();

        private readonly List<InformationStackItem> _items = new List<InformationStackItem>();

        void Awake()
        {
            Instance = this;
        }

        public void AddInformation(string text, string key)
        {
            // Items whose delayed Destroy has already run compare equal to null under Unity's
            // object equality. Dropping them first keeps them from counting against MaximumItems.
            _items.RemoveAll(i => i == null);
            // Trims to one below MaximumItems before the add. With five items and MaximumItems 5,
            // the oldest goes and the new item makes five again.
            while (_items.Count >= MaximumItems)
            {
                Destroy(_items[0].gameObject);
                _items.RemoveAt(0);
            }

            InformationStackItem item = Instantiate(ItemPrefab);
            // With worldPositionStays false, the prefab keeps its local layout under the new
            // parent.
            item.transform.SetParent(ItemParent, false);
            item.transform.SetAsLastSibling();
            // The key travels with the item, so listeners of OnInformationStackItemAdded can tell
            // which kind of report it was.
            item.Setup(text, key);
            _items.Add(item);
            if (ItemLifetime > 0f)
            {
                // This is a delayed Destroy: the list entry stays in place and is pruned by the
                // null check of a later add.
                Destroy(item.gameObject, ItemLifetime);
            }

            OnInformationStackItemAdded.Invoke(item);
        }

        /// <summary>
        /// The reports below add a line with the region's name and the change in percent, e.g.
        /// "+5%" for 0.05.
        /// </summary>
        public void ReportInfluenceChange(float change, Region region)
        {
            Report(InfluenceChangeKey, region.FriendlyName, Percent(change));
        }

        public void ReportPowerChange(float change, Region region)
        {
            Report(PowerChangeKey, region.FriendlyName, Percent(change));
        }

        public void ReportPowerTrendChange(float change, Region region)
        {
            Report(PowerTrendChangeKey, region.FriendlyName, Percent(change));
        }

        public void ReportOpenBranch(string regionName)
        {
            Report(OpenBranchKey, regionName);
        }

        public void ReportExposureChange(float change)
        {
            Report(ExposureChangeKey, Percent(change));
        }

        private void Report(string key, params object[] args)
        {
            AddInformation(Locale.Get(key, args), key);
        }

        private static string Percent(float change)
        {
            // The format has three sections: positive, negative and zero. 0.05 gives "+5%", -0.125
            // gives "-12.5%" (one decimal at most) and 0 gives "0%".
            return (change * 100f).ToString("+0.#;-0.#;0") + "%";
        }
    }
}
