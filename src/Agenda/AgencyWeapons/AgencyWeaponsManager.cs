/*
 * Tracks the influence levels at which the agency earns a weapon and manages the weapons chosen so
 * far. SetupDifficulty turns the current difficulty's influence list into threshold points, places
 * one marker per point on a slider, and subscribes to the day tick. On each tick the agency's
 * influence is compared with the previous baseline; a rise that crosses an unreached point marks
 * it reached, shows a message box and raises an event. Then every active weapon item is ticked.
 * The count stored by LoadSetAgencyWeaponPointsReached only takes effect if it is set before
 * SetupDifficulty builds the points, and active weapons are saved and restored as a flat list of
 * integers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Agenda.Timing;
using Agenda.Agency;
using Agenda.Localization;
using Agenda.Views;
using Advance.Utilities;

namespace Agenda.AgencyWeapons
{
    public class AgencyWeaponsManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so other code can reach the manager through it once this component
        /// has woken.
        /// </summary>
        public static AgencyWeaponsManager Instance;

        /// <summary>
        /// Localization keys, resolved through Locale each time MessageBoxHeader or
        /// MessageBoxDescription is read.
        /// </summary>
        [Header("Agency weapon message box display")]
        public string MessageBoxHeaderKey;
        public string MessageBoxDescriptionKey;
        public Sprite MessageBoxImage;

        [Header("Agency weapon points display")]
        public GameObject AgencyWeaponItemPrefab;
        public GameObject InfluencePointPrefab;
        public RectTransform InfluencePointParent;
        public RectTransform WeaponBarParent;

        /// <summary>
        /// Rebuilt by SetupDifficulty. CheckInfluenceChange treats element 0 as the lowest
        /// threshold, and the save counts reached points as a leading run, so the difficulty values
        /// are expected in ascending order.
        /// </summary>
        [Header("Agency weapon points")]
        public List<AgencyWeaponPoint> AgencyWeaponPoints = new List<AgencyWeaponPoint>();

        /// <summary>
        /// Saved weapons are stored as indices into this list, so its order has to match between
        /// saving and loading.
        /// </summary>
        [Header("All Agency weapons")]
        public List<AgencyWeapon> AgencyWeapons = new List<AgencyWeapon>();

        /// <summary>
        /// Items in the order they were activated; LoadActivatedWeapons relies on that order to
        /// pair each loaded triple with the item it just created.
        /// </summary>
        [Header("Active Agency weapons")]
        public List<AgencyWeaponItem> AgencyWeaponItems = new List<AgencyWeaponItem>();

        public SafeEvent<AgencyWeaponPoint> OnAgencyWeaponPointReached = new SafeEvent<AgencyWeaponPoint>();
        public SafeEvent<AgencyWeaponItem> OnAgencyWeaponCooldownExpired = new SafeEvent<AgencyWeaponItem>();
        public SafeEvent<AgencyWeapon> OnAgencyWeaponActivated = new SafeEvent<AgencyWeapon>();
        public SafeEvent<AgencyWeapon> OnAgencyWeaponChosen = new SafeEvent<AgencyWeapon>();

        /// <summary>
        /// Overwritten by SetupDifficulty with the difficulty's value.
        /// </summary>
        [Header("Difficulty")]
        public float WeaponCooldownFactor = 1f;

        public string MessageBoxHeader
        {
            get { return Locale.Get(MessageBoxHeaderKey); }
        }

        public string MessageBoxDescription
        {
            get { return Locale.Get(MessageBoxDescriptionKey); }
        }

        /// <summary>
        /// Influence at the end of the previous day tick. After a point is reached it is held at
        /// that point's value rather than the current influence.
        /// </summary>
        private float LastAgencyInfluence;

        /// <summary>
        /// Number of leading points to mark reached while SetupDifficulty builds them; it stays
        /// zero unless a load sets it.
        /// </summary>
        private int _agencyWeaponPointsToActivateFromLoad;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Clears and rebuilds the points, sets the baseline and cooldown factor, and subscribes
        /// OnDayTick to the time manager's day tick.
        /// </summary>
        public void SetupDifficulty()
        {
            AgencyWeaponPoints.Clear();

            List<float> Points = DifficultySetupInvoker.Instance.CurrentDifficultyData.InfluencePoints;

            for (int i = 0; i < Points.Count; i++)
            {
                AgencyWeaponPoints.Add(new AgencyWeaponPoint()
                {
                    Influence = Points[i],
                });
            }

            // A point has to lie at or above the baseline to be reached, so points already below
            // the agency's influence at setup can never be reached later.
            LastAgencyInfluence = Agency.Agency.Instance.Influence;
            WeaponCooldownFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.WeaponCooldownFactor;

            for (int i = 0; i < AgencyWeaponPoints.Count; i++)
            {
                AgencyWeaponPoint point = AgencyWeaponPoints[i];
                point.IsReached = false;
                // A value of 0 here becomes 1, which places its marker at the full end of the
                // slider.
                if (point.Influence < 0.0001f)
                {
                    Debug.LogWarning("Agency weapon point influence is invalid (too close to zero), setting to 1 (100%)");
                    point.Influence = 1;
                }
                GameObject influencePointObject = GameObject.Instantiate(InfluencePointPrefab);
                influencePointObject.GetComponent<RectTransform>().SetParent(InfluencePointParent, false);
                influencePointObject.GetComponent<RectTransform>().SetAsLastSibling();
                // The marker is placed by influence as a 0 to 1 fraction of the slider; for
                // example, 0.25 sits a quarter of the way along.
                influencePointObject.GetComponent<Slider>().normalizedValue = point.Influence;
                point.UI = influencePointObject.GetComponent<AgencyWeaponPointUI>();

                // when loading a game, the number of reached points is set before the difficulty setup runs
                if (i < _agencyWeaponPointsToActivateFromLoad)
                {
                    point.IsReached = true;
                    point.UI.Activate();
                }
            }

            // Listen for tick
            TimeManager.Instance.OnDayTick.AddListener(OnDayTick);
        }

        /// <summary>
        /// Influence is checked before the weapon items are ticked, both on the same day tick.
        /// </summary>
        private void OnDayTick()
        {
            CheckInfluenceChange();
            UpdateWeaponItems();
        }

        private void CheckInfluenceChange()
        {
            // Influence has changed
            float AgencyInfluence = Agency.Agency.Instance.Influence;
            // Only a rise is examined. When influence stays the same or falls, the baseline simply
            // follows it below, so a later rise is measured from the lower value.
            if (AgencyInfluence > LastAgencyInfluence)
            {
                // Just ignore changes below the lowest point since we would loop 
                // over it in the AgencyWeaponPoints search without finding a match
                if (AgencyInfluence < AgencyWeaponPoints[0].Influence)
                {
                    return;
                }

                // We didn't ignore it, so find the reached point
                AgencyWeaponPoint newlyReachedPoint = null;
                // At most one point is reached per tick: the first unreached point, in list order,
                // lying between the previous and current influence, with both ends inclusive. For
                // example, a rise from 0.24 to 0.26 reaches a point at 0.25. The baseline then
                // stops at that point, so a higher one passed in the same rise is reached next tick.
                for (int i = 0; i < AgencyWeaponPoints.Count; i++)
                {
                    if (AgencyWeaponPoints[i].Influence >= LastAgencyInfluence
                      && AgencyWeaponPoints[i].Influence <= AgencyInfluence
                      && AgencyWeaponPoints[i].IsReached == false)
                    {
                        newlyReachedPoint = AgencyWeaponPoints[i];
                        break;
                    }
                }

                if (newlyReachedPoint != null)
                {
                    newlyReachedPoint.IsReached = true;
                    newlyReachedPoint.UI.Activate();
                    // The same localized header, description and image are shown for every point.
                    Interface.Instance.AgencyWeaponsMessageBox(MessageBoxHeader, MessageBoxDescription, MessageBoxImage);

                    OnAgencyWeaponPointReached.Invoke(newlyReachedPoint);
                    AgencyInfluence = newlyReachedPoint.Influence;
                }
            }

            // Holds the reached point's value after a hit, otherwise the current influence.
            LastAgencyInfluence = AgencyInfluence;
        }

        private void UpdateWeaponItems()
        {
            // Each active item gets its own day tick, in activation order.
            for (int i = 0; i < AgencyWeaponItems.Count; i++)
            {
                AgencyWeaponItems[i].OnDayTick();
            }
        }

        /// <summary>
        /// Creates an item from the prefab under the weapon bar, sets it up with the weapon,
        /// appends it to the active list and raises OnAgencyWeaponChosen. A null weapon is logged
        /// and returns without creating anything or raising the event.
        /// </summary>
        public void ActivateWeapon(AgencyWeapon weapon)
        {
            if (weapon == null)
            {
                Debug.LogError("Chosen weapon is null!");
                return;
            }

            GameObject agencyWeaponItemObject = GameObject.Instantiate(AgencyWeaponItemPrefab);
            agencyWeaponItemObject.GetComponent<RectTransform>().SetParent(WeaponBarParent, false);

            AgencyWeaponItem agencyWeaponItem = agencyWeaponItemObject.GetComponent<AgencyWeaponItem>();
            agencyWeaponItem.Setup(weapon);

            AgencyWeaponItems.Add(agencyWeaponItem);

            OnAgencyWeaponChosen.Invoke(weapon);
        }

        #region Save / Load

        /// <summary>
        /// Returns the length of the leading run of reached points: the index of the first
        /// unreached point, or the total count when all are reached. For example, flags true, true,
        /// false give 2.
        /// </summary>
        public int SaveGetAgencyWeaponPointsReached()
        {
            for (int i = 0; i < AgencyWeaponPoints.Count; i++)
            {
                if (AgencyWeaponPoints[i].IsReached == false)
                {
                    return i;
                }
            }
            return AgencyWeaponPoints.Count;
        }

        /// <summary>
        /// Only stores the count; the points are marked when SetupDifficulty next builds them.
        /// </summary>
        public void LoadSetAgencyWeaponPointsReached(int count)
        {
            _agencyWeaponPointsToActivateFromLoad = count;
        }

        /// <summary>
        /// Save the activated weapons, in the format: [Weapon index, Weapon Cooldown, Weapon Duration, ...]
        /// </summary>
        public List<int> SaveGetActivatedWeapons()
        {
            // Each active item adds three entries, so two weapons give six integers.
            List<int> weaponDataList = new List<int>();
            for (int i = 0; i < AgencyWeaponItems.Count; i++)
            {
                AgencyWeaponItem weaponItem = AgencyWeaponItems[i];
                weaponDataList.Add(AgencyWeapons.IndexOf(weaponItem.Weapon));
                weaponDataList.Add(weaponItem.CurrentCooldown);
                weaponDataList.Add(weaponItem.CurrentDuration);
            }
            return weaponDataList;
        }

        /// <summary>
        /// Load the activated weapons, in the format: [Weapon index, Weapon Cooldown, Weapon Duration, ...]
        /// </summary>
        public void LoadActivatedWeapons(List<int> weaponData)
        {
            // Reads the list three entries at a time, so its length is expected to be a multiple
            // of three.
            for (int i = 0; i < weaponData.Count; i += 3)
            {
                int weaponIndex = weaponData[i];
                int weaponCooldown = weaponData[i + 1];
                int weaponDuration = weaponData[i + 2];
                ActivateWeapon(AgencyWeapons[weaponIndex]);
                // i / 3 is the position of the item ActivateWeapon just appended only when no
                // items were active before loading; for example, the triple at i = 3 goes to item
                // 1.
                AgencyWeaponItems[i / 3].OverrideInitialize(weaponCooldown, weaponDuration);
            }
        }

        #endregion
    }
}
