using System;
using System.Collections.Generic;
using UnityEngine;
using Advance.Unity.Utilities;
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views;

namespace Agenda.Agency
{
    /// <summary>
    /// The player's agency: resources per aspect, exposure, global influence and the agency
    /// modifiers. It ends the game once: lost when exposure reaches 1, won when influence reaches
    /// the difficulty's InfluenceWinLimit.
    /// </summary>
    public class Agency : MonoBehaviour
    {
        public static Agency Instance;

        [Header("Resources")]
        public float Money;
        public float Connections;
        public float Force;
        public float Technology;
        public float Information;

        /// <summary>
        /// Speed at which the displayed (dummy) resources count toward the real ones, as the share
        /// of the gap closed per second.
        /// </summary>
        public float ResourceDummyCountSpeed = 4f;

        [Header("Profile")]
        public RegionName CustomStartingRegion;
        public AspectType Profile;

        [SerializeField]
        private float _exposure;

        [SerializeField]
        private int _maximumActiveOperationsPerRegion = 3;

        [Header("Modifiers")]
        public List<AgencyModifier> AgencyModifiers = new List<AgencyModifier>();

        public SafeEvent<float, float> OnExposureChanged = new SafeEvent<float, float>();
        public SafeEvent<float, float> OnInfluenceChanged = new SafeEvent<float, float>();
        /// <summary>
        /// Raised by AddResource with the resource and the amount added.
        /// </summary>
        public SafeEvent<AspectType, float> OnResourceAdded = new SafeEvent<AspectType, float>();
        public SafeEvent OnMaximumActiveOperationsChanged = new SafeEvent();
        /// <summary>
        /// Raised once per game: true when won, false when lost.
        /// </summary>
        public SafeEvent<bool> OnGameEnd = new SafeEvent<bool>();

        private readonly float[] _resourceDummies = new float[5];
        private float _lastInfluence;
        private int _lastMaximumActiveOperations;
        private bool _hasGameEnded;

        #region Properties
        /// <summary>
        /// 0..1. Every change raises OnExposureChanged(old, new); reaching 1 loses the game.
        /// </summary>
        public float Exposure
        {
            get { return _exposure; }
            set
            {
                float oldExposure = _exposure;
                _exposure = Mathf.Clamp01(value);
                if (oldExposure != _exposure)
                {
                    OnExposureChanged.Invoke(oldExposure, _exposure);
                    if (_exposure >= 1f)
                    {
                        EndGame(false);
                    }
                }
            }
        }

        /// <summary>
        /// The mean influence over every aspect of every region, 0..1.
        /// </summary>
        public float Influence
        {
            get
            {
                float sum = 0f;
                int count = 0;
                foreach (Region region in WorldMap.Instance.Regions)
                {
                    foreach (Aspect aspect in region.Aspects)
                    {
                        sum += aspect.Data.Influence;
                        count++;
                    }
                }
                return count == 0 ? 0f : sum / count;
            }
        }

        /// <summary>
        /// The base count (set from the difficulty) plus the running MaximumActiveOperations
        /// modifiers.
        /// </summary>
        public int MaximumActiveOperationsPerRegion
        {
            get { return _maximumActiveOperationsPerRegion + Mathf.RoundToInt(GetModifierSum(AgencyModifierType.MaximumActiveOperations)); }
            set
            {
                _maximumActiveOperationsPerRegion = value;
                CheckMaximumActiveOperationsChange();
            }
        }

        public float OperationDurationFactor { get { return GetModifierFactor(AgencyModifierType.OperationDuration); } }
        public float UpgradeEffectFactorIncrease { get { return GetModifierFactor(AgencyModifierType.UpgradeEffectIncrease); } }
        public float UpgradeEffectFactorReduction { get { return GetModifierFactor(AgencyModifierType.UpgradeEffectReduction); } }
        public float WarfarePowerDifferenceFactor { get { return GetModifierFactor(AgencyModifierType.WarfarePowerDifference); } }
        public float WarfareEntryTimeFactor { get { return GetModifierFactor(AgencyModifierType.WarfareEntryTime); } }
        #endregion

        #region Unity
        void Awake()
        {
            Instance = this;
            _lastMaximumActiveOperations = MaximumActiveOperationsPerRegion;
        }

        void Start()
        {
            TimeManager.Instance.OnDayTick.AddListener(DayTick);
        }

        /// <summary>
        /// Follows the influence every frame, so every change (day ticks, outcomes, cheats, loads)
        /// is reported, and counts the displayed resources toward the real ones.
        /// </summary>
        void Update()
        {
            float influence = Influence;
            if (influence != _lastInfluence)
            {
                float oldInfluence = _lastInfluence;
                _lastInfluence = influence;
                OnInfluenceChanged.Invoke(oldInfluence, influence);
                if (influence >= DifficultySetupInvoker.Instance.CurrentDifficultyData.InfluenceWinLimit)
                {
                    EndGame(true);
                }
            }

            foreach (AspectType type in AspectHelper.AspectTypes)
            {
                float real = GetResource(type);
                float dummy = Mathf.Lerp(GetResourceDummy(type), real, ResourceDummyCountSpeed * Time.unscaledDeltaTime);
                _resourceDummies[(int)type] = Mathf.Abs(real - dummy) < 0.5f ? real : dummy;
            }
        }
        #endregion

        #region Resources
        private ref float Resource(AspectType type)
        {
            switch (type)
            {
                case AspectType.Economy: return ref Money;
                case AspectType.Politics: return ref Connections;
                case AspectType.Military: return ref Force;
                case AspectType.Science: return ref Technology;
                case AspectType.Media: return ref Information;
                default: throw new ArgumentOutOfRangeException("type");
            }
        }

        public float GetResource(AspectType type)
        {
            return Resource(type);
        }

        public void SetResource(AspectType type, float value)
        {
            Resource(type) = value;
        }

        public void AddResource(AspectType type, float amount)
        {
            Resource(type) += amount;
            OnResourceAdded.Invoke(type, amount);
        }

        /// <summary>
        /// The value the HUD shows; it counts toward the real resource every frame.
        /// </summary>
        public float GetResourceDummy(AspectType type)
        {
            return _resourceDummies[(int)type];
        }

        /// <summary>
        /// Sets the shown value at once, e.g. after a load, so the HUD does not count up to it.
        /// </summary>
        public void SetResourceDummy(AspectType type, float value)
        {
            _resourceDummies[(int)type] = value;
        }
        #endregion

        #region Exposure
        /// <summary>
        /// Restores a saved exposure. Listeners hear the change; the game does not end here.
        /// </summary>
        public void LoadExposure(float exposure)
        {
            float oldExposure = _exposure;
            _exposure = Mathf.Clamp01(exposure);
            OnExposureChanged.Invoke(oldExposure, _exposure);
        }
        #endregion

        #region Modifiers
        /// <summary>
        /// Starts the modifier (rolls its value) and keeps it running for its Duration in days.
        /// </summary>
        public void AddAgencyModifier(AgencyModifier modifier)
        {
            modifier.Roll();
            AgencyModifiers.Add(modifier);
            CheckMaximumActiveOperationsChange();
        }

        /// <summary>
        /// Restores a saved modifier; its value is rolled again from the saved range.
        /// </summary>
        public void LoadAgencyModifier(AgencyModifierType type, int duration, int currentDuration, float totalChangeRangeMin, float totalChangeRangeMax)
        {
            AgencyModifier modifier = new AgencyModifier
            {
                Type = type,
                Duration = duration,
                CurrentDuration = currentDuration,
                TotalChangeRange = new RangeFloat(totalChangeRangeMin, totalChangeRangeMax)
            };
            AddAgencyModifier(modifier);
        }

        private float GetModifierSum(AgencyModifierType type)
        {
            float sum = 0f;
            for (int i = 0; i < AgencyModifiers.Count; i++)
            {
                if (AgencyModifiers[i].Type == type)
                {
                    sum += AgencyModifiers[i].Value;
                }
            }
            return sum;
        }

        /// <summary>
        /// 1 (neutral) plus the values of the running modifiers of that type, never below 0.
        /// </summary>
        private float GetModifierFactor(AgencyModifierType type)
        {
            return Mathf.Max(0f, 1f + GetModifierSum(type));
        }

        private void CheckMaximumActiveOperationsChange()
        {
            int maximum = MaximumActiveOperationsPerRegion;
            if (maximum != _lastMaximumActiveOperations)
            {
                _lastMaximumActiveOperations = maximum;
                OnMaximumActiveOperationsChanged.Invoke();
            }
        }

        /// <summary>
        /// Counts one day on every modifier and removes those that ran their Duration.
        /// </summary>
        private void DayTick()
        {
            for (int i = AgencyModifiers.Count - 1; i >= 0; i--)
            {
                AgencyModifiers[i].CurrentDuration++;
                if (AgencyModifiers[i].IsExpired)
                {
                    AgencyModifiers.RemoveAt(i);
                }
            }
            CheckMaximumActiveOperationsChange();
        }
        #endregion

        #region Game end
        private void EndGame(bool hasPlayerWon)
        {
            if (_hasGameEnded)
            {
                return;
            }
            _hasGameEnded = true;
            OnGameEnd.Invoke(hasPlayerWon);
            Interface.Instance.EndgameScreenView(hasPlayerWon);
        }

        /// <summary>
        /// Leaves the game for the main menu.
        /// </summary>
        public void LoadMainMenu()
        {
            GameLogic.Instance.LoadMainMenu();
        }
        #endregion
    }
}
