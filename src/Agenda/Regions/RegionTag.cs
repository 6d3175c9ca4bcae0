/*
 * Describes one timed label on a region, with localized text and a day counter that Region.DayTick
 * advances through Tick. A tag reports itself inactive once the counter reaches Duration, and the
 * region then removes it.
 */
using System;
using UnityEngine;
using Agenda.Localization;
using Agenda.Ally;
using Agenda.Rebellion;

namespace Agenda.Regions
{
    [Serializable]
    public class RegionTag
    {
        public string ID;
        public string NameKey;
        public string DescriptionKey;
        public string AdditionalTextKey;

        [Header("Duration")]
        public int Duration;
        [SerializeField]
        int _currentDuration;

        bool _initialized;

        [HideInInspector]
        public bool Active = true;
        [HideInInspector]
        public Region Region;

        public bool IsDisplayable;

        public string Name { get { return Locale.Get(NameKey); } }
        public string Description { get { return Locale.Get(DescriptionKey); } }
        public string AdditionalText { get { return Locale.Get(AdditionalTextKey); } }

        public int CurrentDuration { get { return _currentDuration; } }

        public RegionTag()
        {

        }

        /// <summary>
        /// Copies the template fields but starts a fresh counter, leaves the tag uninitialized and
        /// does not copy Region.
        /// </summary>
        public RegionTag(RegionTag other)
        {
            ID = other.ID;
            NameKey = other.NameKey;
            DescriptionKey = other.DescriptionKey;
            Duration = other.Duration;
            _currentDuration = 0;
            Active = true;
            _initialized = false;
            IsDisplayable = other.IsDisplayable;
            AdditionalTextKey = other.AdditionalTextKey;
        }

        /// <summary>
        /// Restores a saved day count and marks the tag initialized, so its first Tick continues
        /// from there instead of starting at zero.
        /// </summary>
        public void OverrideInitialize(int expiredDuration)
        {
            _initialized = true;
            _currentDuration = expiredDuration;
        }

        private void FirstTick()
        {
            _initialized = true;
            Active = true;
            _currentDuration = 0;
        }

        /// <summary>
        /// With Duration 3 the counter reads 1, 2 and 3 on successive ticks, and the third tick
        /// deactivates the tag. Duration 0 expires on the first tick.
        /// </summary>
        public void Tick()
        {
            if(!_initialized)
            {
                FirstTick();
            }
            _currentDuration++;
            if(Duration >= 0)
            {
                if (_currentDuration >= Duration)
                {
                    Remove();
                }
            }
        }

        public void Reset()
        {
            _currentDuration = 0;
        }

        private void Remove()
        {
            Active = false;
        }
    }
}
