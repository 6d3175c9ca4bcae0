/*
 * Describes one purchasable agency upgrade: its localized texts, its level with per-level costs
 * and descriptions, the upgrades that gate it, and the modifier components beneath it that
 * AgencyUpgradeManager reads when it recomputes factors. The level setter raises
 * OnUpgradeLevelChanged, and the listener added in Start asks the manager to recompute. Unlocking
 * is driven by events: whenever the manager reports that an upgrade leveled up, each locked
 * upgrade that lists it as a condition checks whether all its conditions are unlocked and, if so,
 * raises OnUpgradeUnlocked. CanIncreaseLevel checks the conditions, the level cap and the price
 * before the manager spends points.
 */
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyUpgrade : MonoBehaviour
    {
        /// <summary>
        /// 
        /// </summary>
        [Header("UI Data")]
        public AspectType AspectType;

        /// <summary>
        /// 
        /// </summary>
        public string Identifier;

        /// <summary>
        /// 
        /// </summary>
        public string NameKey;

        /// <summary>
        /// 
        /// </summary>
        public string DescriptionKey;

        /// <summary>
        /// 
        /// </summary>
        public string Name { get { return Locale.Get(NameKey); } }

        /// <summary>
        /// 
        /// </summary>
        public string Description { get { return Locale.Get(DescriptionKey); } }

        /// <summary>
        /// 
        /// </summary>
        [Header("Level")]
        [SerializeField]
        int _currentLevel;

        /// <summary>
        /// 
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
            set
            {
                // The event fires only when the value actually differs, so assigning the same
                // level does not trigger a factor recomputation.
                int oldValue = _currentLevel;
                _currentLevel = value;

                if (oldValue != _currentLevel)
                {
                    OnUpgradeLevelChanged.Invoke(this);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public int MaxLevel;

        /// <summary>
        /// 
        /// </summary>
        public int CurrentCost { get { return LevelCosts[CurrentLevel]; } }

        /// <summary>
        /// 
        /// </summary>
        [Header("Conditions")]
        public List<AgencyUpgrade> Conditions = new List<AgencyUpgrade>();

        /// <summary>
        /// 
        /// </summary>
        public List<string> LevelDescriptionKeys = new List<string>();

        /// <summary>
        /// 
        /// </summary>
        public List<int> LevelCosts = new List<int>();

        /// <summary>
        /// 
        /// </summary>
        public SafeEvent<AgencyUpgrade> OnUpgradeLevelChanged = new SafeEvent<AgencyUpgrade>();

        /// <summary>
        /// 
        /// </summary>
        public SafeEvent<AgencyUpgrade> OnUpgradeUnlocked = new SafeEvent<AgencyUpgrade>();

        /// <summary>
        /// 
        /// </summary>
        public bool IsUnlocked;

        /// <summary>
        /// 
        /// </summary>
		[Header("Modifiers")]
		public List<AgencyUpgradeModifier> Modifiers = new List<AgencyUpgradeModifier>();

        /// <summary>
        /// 
        /// </summary>
        void Awake()
        {
            // An upgrade without conditions starts unlocked; with conditions it stays locked until
            // OnUpgradeIncreasedLevel unlocks it.
            IsUnlocked = Conditions == null || Conditions.Count == 0;
        }

        /// <summary>
        /// 
        /// </summary>
        void Start()
        {
            // The inspector list is replaced by the modifier components on this object and its
            // active children, which UpdateUpgradeFactors iterates.
            Modifiers.Clear();
            Modifiers.AddRange(gameObject.GetComponentsInChildren<AgencyUpgradeModifier>());

            // Start runs after the Awake of every object loaded with this one, so
            // AgencyUpgradeManager.Instance must be set by then for both subscriptions to work.
            OnUpgradeLevelChanged.AddListener
                (
                    delegate (AgencyUpgrade upgrade)
                    {
                        AgencyUpgradeManager.Instance.UpdateUpgradeFactors();
                    }
                );

            AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.AddListener(OnUpgradeIncreasedLevel);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="upgrade"></param>
        void OnUpgradeIncreasedLevel(AgencyUpgrade upgrade)
        {
            if (!IsUnlocked)
            {
                // Only a level-up of one of this upgrade's own conditions triggers the check, and
                // the check then needs every condition to be unlocked, not leveled. Example: with
                // Conditions [A, B], both unlocked from Awake, the first level-up of A unlocks
                // this upgrade.
                if (Conditions.Contains(upgrade))
                {
                    bool canUnlock = true;
                    for (int i = 0; i < Conditions.Count; i++)
                    {
                        if (!Conditions[i].IsUnlocked)
                        {
                            // Do not conintue this loop, if one condition does not meet the requirements
                            canUnlock = false;
                            break;
                        }
                    }

                    // Unlock, if all conditions are complied
                    if (canUnlock)
                    {
                        IsUnlocked = true;

                        Debug.Log("Upgrade unlocked " + Name);

                        OnUpgradeUnlocked.Invoke(this);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool CanIncreaseLevel()
        {
            // At least one condition must have a level above zero, and any one is enough; the loop
            // stops at the first such condition, so i equals Count only when all are at level
            // zero. An upgrade without conditions skips this check.
            if (Conditions.Count > 0)
            {
                int i = 0;
                for (; i < Conditions.Count; i++)
                {
                    if (Conditions[i].CurrentLevel != 0)
                    {
                        break;
                    }
                }

                // Inability due to conditions that are not fulfulled
                if (i == Conditions.Count)
                {
                    return false;
                }
            }

            // Check, whether maximum level has been reached
            if (CurrentLevel == MaxLevel)
            {
                // The cap is tested before the price, so LevelCosts, indexed by the current level,
                // is never read at MaxLevel; LevelCosts[n] is the price of moving from level n to
                // n+1.
                return false;
            }

            // Check, whether the price is covered
            if (LevelCosts[CurrentLevel] > AgencyUpgradeManager.Instance.RemainingUpgradePoints)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public string GetLevelDescription(int level)
        {
            // The level is used directly as the index, so LevelDescriptionKeys needs an entry for
            // each level asked for; an index beyond the list throws ArgumentOutOfRangeException.
            return Locale.Get(LevelDescriptionKeys[level]);
        }
    }
}
