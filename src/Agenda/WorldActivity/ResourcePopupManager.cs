/*
 * Periodically spawns resource popups on regions that have branches, and serves as the shared
 * holder of the prefabs, sprites, effects and events that ResourcePopupItem reads through
 * Instance. A countdown decreases on each day tick; at zero it rolls the spawn chance and rerolls
 * the countdown. CreatePopupItem picks a region, then an aspect weighted by the region's aspect
 * power, then a reward amount scaled by difficulty. It places the item at a random point on the
 * region mesh and sorts it under the popup parent by height.
 */
using System.Collections.Generic;
using System.Linq;
using Advance.Unity.Utilities;
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Timing;
using UnityEngine;

namespace Agenda.WorldActivity
{
    public class ResourcePopupManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; if several instances exist, the last one to wake is the one used.
        /// </summary>
        public static ResourcePopupManager Instance;

        [Header("Prefabs")] 
        public ResourcePopupItem ResourcePopupItemPrefab;
        public WorldSpaceFloatingText WorldSpaceFloatingTextPrefab;
        /// <summary>
        /// Days left until the next spawn roll; decremented on each day tick.
        /// </summary>
        int _currentDaysToRoll;

        [Header("Images")]
        public Sprite PoliticsSprite;
        public Sprite EconomySprite;
        public Sprite MilitarySprite;
        public Sprite ScienceSprite;
        public Sprite MediaSprite;

        [Header("Popup Effects")]
        public GameObject PoliticsEffectPrefab;
        public GameObject EconomyEffectPrefab;
        public GameObject MilitaryEffectPrefab;
        public GameObject ScienceEffectPrefab;
        public GameObject MediaEffectPrefab;

        [Header("Popup chance")] 
        public float PopupSpawnChance = 0.1f;
        public RangeInt InitialMinMaxDaysToRollChance = new RangeInt(1, 1);
        public RangeInt MinMaxDaysToRollChance = new RangeInt(1, 1);
                
        [Header("Popup duration")]
        public RangeInt MinMaxPopupDaysDuration = new RangeInt(30, 40);

        [Header("Popup reward")]
        public RangeInt MinMaxPopupResourceReward = new RangeInt(10, 20);

        public SafeEvent OnResourcePopupShown = new SafeEvent();
        public SafeEvent OnResourcePopupCollected = new SafeEvent();

        [Header("Difficulty")]
        public float PopupSpawnChanceFactor = 1;
        public float PopupResourceRangeFactor = 1;

        public void SetupDifficulty()
        {
            PopupSpawnChanceFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.PopupSpawnChanceFactor;
            PopupResourceRangeFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.PopupResourceRangeFactor;
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// TimeManager.Instance must exist by Start. The first countdown uses the initial range,
        /// and later ones use MinMaxDaysToRollChance.
        /// </summary>
        void Start()
        {
            _currentDaysToRoll = InitialMinMaxDaysToRollChance.GetRandom();
            
            TimeManager.Instance.OnDayTick.AddListener(OnDayTick);
        }

        void OnDayTick()
        {
            _currentDaysToRoll--;

            if (_currentDaysToRoll <= 0)
            {
                var randomValue = Random.value;
                if (randomValue < (PopupSpawnChance * PopupSpawnChanceFactor))
                {
                    CreatePopupItem();
                }
                // The countdown is reset whether or not a popup spawned.
                _currentDaysToRoll = MinMaxDaysToRollChance.GetRandom();
            }
        }

        public void CreatePopupItem()
        {
            //select random region with branch (or unlocked)
            var regionsWithBranch = WorldMap.Instance.GetRegionsWithBranches();
            // Requires at least one region with branches; Random.Range's int overload excludes the
            // upper bound, so any region in the list can be picked.
            var randomRegion = regionsWithBranch[Random.Range(0, regionsWithBranch.Count)];
            
            //setup aspect selection dictionary
            var weightings = new List<float>();
            var availableAspects = new List<AspectType>();
            var totalWeighting = 0f;
            
            for (int i = 0; i < randomRegion.Aspects.Count; i++)
            {
                totalWeighting += randomRegion.Aspects[i].Data.Power;
                weightings.Add(randomRegion.Aspects[i].Data.Power);
                availableAspects.Add(randomRegion.Aspects[i].Type);
            }

            //roll value inside max weighting
            var randomResult = Random.Range(0f, totalWeighting);
            
            // Remains Economy when no weight matches, e.g. when the region has no aspects or the
            // total weight is 0.
            var randomAspect = AspectType.Economy;
            
            //select aspect
            for (int i = 0; i < weightings.Count; i++)
            {
                // With powers [2, 3, 5] and a roll of 6.4: 6.4 ≥ 2 leaves 4.4, 4.4 ≥ 3 leaves 1.4,
                // and 1.4 < 5 selects the third aspect.
                if (randomResult < weightings[i])
                {
                    randomAspect = availableAspects[i];
                    break;
                }
                else
                {
                    randomResult = randomResult - weightings[i];
                }
            }

            //reward
            var reward = new ResourceCost();
            // A roll of 15 with factor 0.5 gives 7.5, rounded up to 8; a result of 0 or less is
            // raised to 1, so every popup gives at least 1.
            var popupRewardAmount = Mathf.CeilToInt(MinMaxPopupResourceReward.GetRandom()*PopupResourceRangeFactor);
            if (popupRewardAmount <= 0) popupRewardAmount = 1;
            reward.Add(randomAspect, popupRewardAmount);

            //random position
            var randomPosition = randomRegion.transform.TransformPoint(Utility.RandomMeshPointWeighted(randomRegion.MyMeshFilter.sharedMesh, randomRegion.SurfacePerStartingTriangleIndex, randomRegion.TotalSurface));
            // After converting the mesh point to world space, the position is rotated −90° about
            // the X axis around the world origin.
            randomPosition = Quaternion.Euler(-90,0,0)*randomPosition;
            
            //spawn
            var popupItem = Instantiate(ResourcePopupItemPrefab, randomPosition, Quaternion.identity);
            popupItem.Setup(randomAspect, reward, MinMaxPopupDaysDuration.GetRandom());

            ParentItem(popupItem.transform);
        }

        /// <summary>
        /// Reparents while keeping the world position, then moves the item before the first other
        /// child that is lower in y. Siblings are thus kept ordered from highest to lowest y; if no
        /// child is lower, the item stays last.
        /// </summary>
        public void ParentItem(Transform itemTransform)
        {   
            //parent to sort
            itemTransform.SetParent(WorldActivityDisplayManager.Instance.PopupParent, true);
            
            float y = itemTransform.position.y;
            for (int i = 0; i < WorldActivityDisplayManager.Instance.PopupParent.childCount; i++)
            {
                var child = WorldActivityDisplayManager.Instance.PopupParent.GetChild(i);
                if(child != itemTransform)
                if (y > child.position.y)
                {
                    itemTransform.SetSiblingIndex(i);
                    break;
                }
            }
        }
    }
}
