/*
 * Keeps the agency's upgrade state in one place. It collects the upgrade components beneath it,
 * holds the spendable upgrade points, and grants points when the agency's highest influence passes
 * configured marks. It also keeps one factor per aspect for each effect type, plus a global
 * exposure factor. Factors start at 1 and are rebuilt from scratch by UpdateUpgradeFactors, which
 * adds each leveled upgrade's modifier values as percentages; the Get methods then scale each
 * factor's distance from 1 by a value taken from Agency. IncreaseLevel spends points, raises the
 * level, recomputes and announces the change, while the save and load methods round-trip levels
 * keyed by NameKey.
 */
using Advance.Utilities;
using Agenda.Agency;
using Agenda.Aspects;
using System.Collections.Generic;
using UnityEngine;

namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyUpgradeManager : MonoBehaviour
    {
        /// <summary>
        /// 
        /// </summary>
        public static AgencyUpgradeManager Instance;

        /// <summary>
        /// 
        /// </summary>
        public float MaxGlobalInfluence;


        /// <summary>
        /// 
        /// </summary>
        [Header("Upgrades")]
        public List<AgencyUpgrade> Upgrades = new List<AgencyUpgrade>();

        /// <summary>
        /// 
        /// </summary>
        public int RemainingUpgradePoints
        {
            get
            {
                return _remainingUpgradePoints;
            }
            set
            {
                // Negative values are clamped to 0, and the event fires only on a real change.
                // Example: with 3 points, subtracting a cost of 5 stores Max(0, -2) = 0 and raises
                // (3, 0).
                int oldValue = _remainingUpgradePoints;
                int newValue = Mathf.Max(0, value);

                if (newValue != oldValue)
                {
                    _remainingUpgradePoints = newValue;
                    OnUpgradePointsChanged.Invoke(oldValue, newValue);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        [SerializeField]
        [Header("Upgrade Points")]
        int _remainingUpgradePoints = 1;

        /// <summary>
        /// 
        /// </summary>
        public List<float> GlobalInfluenceUpgradePointMarks = new List<float>();

        /// <summary>
        /// 
        /// </summary>
        public List<bool> GlobalInfluenceUpgradePointsReached = new List<bool>();

        /// <summary>
        /// Order of parameters: (old value, new value) - all values in global points.
        /// </summary>
        public SafeEvent<int, int> OnUpgradePointsChanged = new SafeEvent<int, int>();

        /// <summary>
        /// 
        /// </summary>
		[Header("Upgrade Factors")]
		public float ExposureGain;

		/// <summary>
		/// 
		/// </summary>
		public Dictionary<AspectType, float> OperationCostPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> OperationDurationPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> ResourceProductionPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> ResourceGainPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> InfluenceGainPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> PowerTrendGainPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<AspectType, float> PowerGainPerAspect = new Dictionary<AspectType, float>();

        /// <summary>
        /// 
        /// </summary>
        public SafeEvent<AgencyUpgrade> OnUpgradeIncreasedLevel = new SafeEvent<AgencyUpgrade>();

        /// <summary>
        /// 
        /// </summary>
        void Awake()
        {
            // Set in Awake so that other components, such as AgencyUpgrade in its Start, can reach
            // the manager; a later instance replaces an earlier one.
            Instance = this;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public float GetExposureGain()
        {
            // Scales how far ExposureGain lies from the neutral value 1 by Agency's reduction
            // factor, then clamps at 0. Example: ExposureGain 0.6 with factor 0.5 gives 1 + (-0.4
            // × 0.5) = 0.8, while ExposureGain -2 with factor 1 gives -2, clamped to 0.
            return Mathf.Max(1f + (ExposureGain - 1f) * Agency.Instance.UpgradeEffectFactorReduction, 0f);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetOperationCostPerAspect(AspectType type)
        {
            // Scales the deviation from 1 in the same way but without a clamp; the cost and
            // duration getters use UpgradeEffectFactorReduction. Example: a factor of 0.8 with 0.5
            // gives 1 + (-0.2 × 0.5) = 0.9. An aspect never added by InitializeUpgradeFactors
            // throws KeyNotFoundException.
            return 1f + (OperationCostPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorReduction;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetOperationDurationPerAspect(AspectType type)
        {
            return 1f + (OperationDurationPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorReduction;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetResourceProductionPerAspect(AspectType type)
        {
            // The production and gain getters scale the deviation with UpgradeEffectFactorIncrease
            // instead; a factor of 1.2 with 2 gives 1 + 0.2 × 2 = 1.4.
            return 1f + (ResourceProductionPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorIncrease;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetResourceGainPerAspect(AspectType type)
        {
            return 1f + (ResourceGainPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorIncrease;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetInfluenceGainPerAspect(AspectType type)
        {
            return 1f + (InfluenceGainPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorIncrease;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetPowerGainPerAspect(AspectType type)
        {
            return 1f + (PowerGainPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorIncrease;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public float GetPowerTrendGainPerAspect(AspectType type)
        {
            return 1f + (PowerTrendGainPerAspect[type] - 1f) * Agency.Instance.UpgradeEffectFactorIncrease;
        }

        /// <summary>
        /// 
        /// </summary>
        void Start()
        {
            // One flag per mark, all false, so the flag list starts with the same length as the
            // mark list.
            GlobalInfluenceUpgradePointsReached.Clear();
            for (int i = 0; i < GlobalInfluenceUpgradePointMarks.Count; i++)
            {
                GlobalInfluenceUpgradePointsReached.Add(false);
            }

            // Appends the child upgrades to whatever the inspector already listed;
            // UpdateUpgradeFactors and the save and load methods walk this list.
            Upgrades.AddRange(gameObject.GetComponentsInChildren<AgencyUpgrade>());

            // Agency.Instance must already be set when this Start runs.
            Agency.Instance.OnInfluenceChanged.AddListener(OnInfluenceChanged);
        }

        /// <summary>
        /// Only newValue is used: points are granted against the highest influence seen so far, so
        /// a fall and a later rise back to an earlier level grant nothing again.
        /// </summary>
        void OnInfluenceChanged(float oldValue, float newValue)
        {
            float oldGlobalInfluence = MaxGlobalInfluence;
            float newGlobalInfluence = newValue;

            MaxGlobalInfluence = Mathf.Max(newGlobalInfluence, MaxGlobalInfluence);

            if (MaxGlobalInfluence > oldGlobalInfluence)
            {
                // Grant new points
                int newUpgradePoints = 0;
                // Counts the marks above the old maximum and at or below the new maximum; the
                // break at the first mark above the new maximum expects the marks in ascending
                // order. Example: with marks [0.1, 0.25, 0.5], an old maximum of 0.05 and new
                // influence of 0.3, two points are granted, and a later rise to 0.6 grants one
                // more.
                for (int i = 0; i < GlobalInfluenceUpgradePointMarks.Count; i++)
                {
                    float mark = GlobalInfluenceUpgradePointMarks[i];

                    if (mark > oldGlobalInfluence)
                    {
                        if (mark <= MaxGlobalInfluence)
                        {
                            newUpgradePoints++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if (newUpgradePoints > 0)
                {
                    Debug.LogError ("Added " + newUpgradePoints + " upgrade points");
                    // The addition goes through the property, so OnUpgradePointsChanged fires with
                    // the old and new totals.
                    RemainingUpgradePoints += newUpgradePoints;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int SaveGetInfluenceUpgradePointMarksReached()
        {
            // Returns the index of the first flag that is still false, which equals the number of
            // leading true flags; with all flags true it returns the list length, and with an
            // empty list it returns 0.
            for (int i = 0; i < GlobalInfluenceUpgradePointsReached.Count; i++)
            {
                if (!GlobalInfluenceUpgradePointsReached[i])
                {
                    return i;
                }
            }

            return GlobalInfluenceUpgradePointsReached.Count;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="count"></param>
        public void LoadSetInfluenceUpgradePointMarksReached(int count)
        {
            // Marks the first count flags as reached, matching the value that
            // SaveGetInfluenceUpgradePointMarksReached produces. Start must have sized the list
            // first, a count above its length throws ArgumentOutOfRangeException, and flags past
            // count are left as they are.
            for (int i = 0; i < count; i++)
            {
                GlobalInfluenceUpgradePointsReached[i] = true;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void InitializeUpgradeFactors()
        {
            // Must run once before any factor is read, since the getters, ResetUpgradeFactors and
            // UpdateUpgradeFactors index these dictionaries by aspect type. Only
            // ResourceGainPerAspect is cleared here, so a second call throws ArgumentException on
            // Add for keys the other dictionaries already hold.
            ResourceGainPerAspect.Clear();

            for (int i = 0; i < AspectHelper.AspectTypes.Count; i++)
            {
                AspectType type = AspectHelper.AspectTypes[i];

                OperationCostPerAspect.Add(type, 1f);
                OperationDurationPerAspect.Add(type, 1f);
                ResourceProductionPerAspect.Add(type, 1f);
                ResourceGainPerAspect.Add(type, 1f);
                InfluenceGainPerAspect.Add(type, 1f);
                PowerTrendGainPerAspect.Add(type, 1f);
                PowerGainPerAspect.Add(type, 1f);
            }

            ExposureGain = 1f;
        }

        /// <summary>
        /// 
        /// </summary>
        public void ResetUpgradeFactors()
        {
            // Restores every factor to the neutral 1 in place; the indexer assignment also adds a
            // key that is missing.
            for (int i = 0; i < AspectHelper.AspectTypes.Count; i++)
            {
                AspectType type = AspectHelper.AspectTypes[i];

                OperationCostPerAspect[type] = 1f;
                OperationDurationPerAspect[type] = 1f;
                ResourceProductionPerAspect[type] = 1f;
                ResourceGainPerAspect[type] = 1f;
                InfluenceGainPerAspect[type] = 1f;
                PowerTrendGainPerAspect[type] = 1f;
                PowerGainPerAspect[type] = 1f;
            }

            ExposureGain = 1f;
        }

        /// <summary>
        /// 
        /// </summary>
		public void UpdateUpgradeFactors()
        {
            // Rebuilding from 1 on every call means no modifier is counted twice, however often
            // the method runs.
            ResetUpgradeFactors();

            for (int i = 0; i < Upgrades.Count; i++)
            {
                AgencyUpgrade upgrade = Upgrades[i];

                int currentLevel = upgrade.CurrentLevel;
                // Upgrades at level 0 contribute nothing, and for leveled ones each modifier value
                // is a percentage added to the factor. Example: ValuesPerLevel [10, 20] at level 2
                // gives a GetCurrentValue of 20, so the factor becomes 1 + 0.2 = 1.2. Two upgrades
                // of -10 on the same aspect give 0.8, because contributions add rather than
                // multiply.
                if (currentLevel != 0)
                {
                    for (int j = 0; j < upgrade.Modifiers.Count; j++)
                    {
                        AgencyUpgradeModifier modifier = upgrade.Modifiers[j];

                        // Modifier components of other kinds, such as
                        // AgencyUpgradeModifierOperationUnlock, match neither test and add nothing
                        // here.
                        if (modifier is AgencyUpgradeModifierExposureGain)
                        {
                            ExposureGain += ((AgencyUpgradeModifierExposureGain)modifier).GetCurrentValue(currentLevel) * 0.01f;
                        }
                        else if (modifier is AgencyUpgradeModifierPerLevelPerAspect)
                        {
                            AgencyUpgradeModifierPerLevelPerAspect perLevelPerAspect = modifier as AgencyUpgradeModifierPerLevelPerAspect;

                            float value = perLevelPerAspect.GetCurrentValue(currentLevel);

                            // Each case adds the same value to every aspect in
                            // AffectedAspectTypes; a ModifierType outside these cases is ignored.
                            switch (perLevelPerAspect.ModifierType)
                            {
                                case AgencyUpgradeModifierType.OperationCost:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        OperationCostPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.OperationDuration:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        OperationDurationPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.ResourceProduction:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        ResourceProductionPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.ResourceGain:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        ResourceGainPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.InfluenceGain:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        InfluenceGainPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.PowerTrendGain:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        PowerTrendGainPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                                case AgencyUpgradeModifierType.PowerGain:
                                    for (int k = 0; k < perLevelPerAspect.AffectedAspectTypes.Count; k++)
                                    {
                                        PowerGainPerAspect[perLevelPerAspect.AffectedAspectTypes[k]] += value * 0.01f;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void PrintModifiers()
        {
            for (int i = 0; i < AspectHelper.AspectTypes.Count; i++)
            {
                AspectType type = AspectHelper.AspectTypes[i];

                Debug.Log("Aspect: " + type.ToString());
                // Prints only factors that differ from the neutral 1, so an aspect with no active
                // upgrade shows just its heading line.
                if (OperationCostPerAspect[type] != 1f)
                {
                    Debug.Log("Operation cost: " + OperationCostPerAspect[type].ToString("0.000"));
                }
                if (OperationDurationPerAspect[type] != 1f)
                {
                    Debug.Log("Operation duration: " + OperationDurationPerAspect[type].ToString("0.000"));
                }
                if (ResourceProductionPerAspect[type] != 1f)
                {
                    Debug.Log("Resource production: " + ResourceProductionPerAspect[type].ToString("0.000"));
                }
                if (ResourceGainPerAspect[type] != 1f)
                {
                    Debug.Log("Resource gain: " + ResourceGainPerAspect[type].ToString("0.000"));
                }
                if (InfluenceGainPerAspect[type] != 1f)
                {
                    Debug.Log("Influence gain: " + InfluenceGainPerAspect[type].ToString("0.000"));
                }
                if (PowerTrendGainPerAspect[type] != 1f)
                {
                    Debug.Log("Power trend gain: " + PowerTrendGainPerAspect[type].ToString("0.000"));
                }
                if (PowerGainPerAspect[type] != 1f)
                {
                    Debug.Log("Power gain: " + PowerGainPerAspect[type].ToString("0.000"));
                }
            }

            Debug.Log("Exposure gain: " + ExposureGain.ToString("0.000"));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="upgrade"></param>
        /// <param name="shouldTakeUpgradePoints"></param>
        public void IncreaseLevel(AgencyUpgrade upgrade, bool shouldTakeUpgradePoints = true)
        {
            // With shouldTakeUpgradePoints false, as LoadUpgrades passes it, the condition, cap
            // and price checks and the payment are all skipped.
            if (shouldTakeUpgradePoints && !upgrade.CanIncreaseLevel())
            {
                Debug.LogError("Upgrade can't increase level " + upgrade.NameKey);
                return;
            }

            if (shouldTakeUpgradePoints)
            {
                // The cost is read before the level rises, so a step up from level n costs
                // LevelCosts[n].
                RemainingUpgradePoints -= upgrade.CurrentCost;
            }

            // The setter raises OnUpgradeLevelChanged, and the listener added in
            // AgencyUpgrade.Start recomputes the factors as well.
            upgrade.CurrentLevel++;

            UpdateUpgradeFactors();

            // Raised last, after the factors are rebuilt, so listeners such as locked upgrades
            // checking their conditions see the new level.
            OnUpgradeIncreasedLevel.Invoke(upgrade);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aspectTypes"></param>
        /// <returns></returns>
        public float GetMinimumModifiedOperationDuration(List<AspectType> aspectTypes)
        {
            // With no aspects, only Agency's overall duration factor applies.
            if (aspectTypes.Count == 0)
            {
                return Agency.Instance.OperationDurationFactor;
            }

            // Starting at 1 means only factors below 1 count, so the result uses the smallest
            // reducing factor and never a lengthening one. Example: factors [0.9, 1.1] with an
            // agency factor of 0.8 give 0.9 × 0.8 = 0.72. The raw factor is used here, not the
            // scaled value from GetOperationDurationPerAspect.
            float mod = 1f;
            for (int i = 0; i < aspectTypes.Count; i++)
            {
                float aspectMod = OperationDurationPerAspect[aspectTypes[i]];
                if (aspectMod < mod)
                {
                    mod = aspectMod;
                }
            }

            mod *= Agency.Instance.OperationDurationFactor;

            return mod;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> GetUpgradesForSave()
        {
            Dictionary<string, int> upgradeLevels = new Dictionary<string, int>();

            for (int i = 0; i < Upgrades.Count; i++)
            {
                // Upgrades at level 0 are omitted; NameKey serves as the key, so two upgrades
                // sharing one throw ArgumentException on Add.
                if (Upgrades[i].CurrentLevel != 0)
                {
                    upgradeLevels.Add(Upgrades[i].NameKey, Upgrades[i].CurrentLevel);
                }
            }

            return upgradeLevels;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="upgradeLevels"></param>
        public void LoadUpgrades(Dictionary<string, int> upgradeLevels)
        {
            for (int i = 0; i < Upgrades.Count; i++)
            {
                // Replays one IncreaseLevel per saved level without charging points, so each step
                // raises its events and recomputes the factors. Levels add to the current ones, so
                // a saved level of 2 on an upgrade already at 1 ends at 3.
                if (upgradeLevels.ContainsKey(Upgrades[i].NameKey))
                {
                    for (int j = 0; j < upgradeLevels[Upgrades[i].NameKey]; j++)
                    {
                        IncreaseLevel(Upgrades[i], false);
                    }
                }
            }
        }
    }
}
