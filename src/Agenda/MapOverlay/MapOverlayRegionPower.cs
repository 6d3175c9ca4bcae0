/*
 * Colours every region between a min and a max colour by its Power, either directly or stretched
 * across the observed range. Show sets customUpdate, marks the WorldMap colouring as custom and
 * sets the background colours, and Hide clears both flags. While customUpdate is set, Update
 * recolours the regions every frame.
 */
namespace Agenda.MapOverlay {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using Localization;
    using Views;
    using Advance.Utilities.ShowableElement;
    using Agenda.Regions;
    using Agenda.Map;
    using Agenda.Aspects;

    public class MapOverlayRegionPower : InterfaceScreen {

        public Color PowerMinRegionColor = Color.white;
        public Color PowerMaxRegionColor = Color.white;
        public Color RegionBorderColor = Color.white;

        public Color BackgroundInnerColor = Color.white;
        public Color BackgroundOuterColor = Color.white;
        public bool IsScalingInPowerRange;

        public bool customUpdate;

        [Header("Debug")]
        public bool UpdateOnValidate;

        /// <summary>
        /// ChangeColors here does not colour the regions, so the power colours first appear when
        /// Update runs UpdateColors.
        /// </summary>
        public override IEnumerator Show() {
            customUpdate = true;
            ChangeColors();
            WorldMap.Instance.UpdateRegionColors();
            yield return base.Show();
        }

        public override IEnumerator Hide() {
            // Only the flags are reset; the background colours remain until another overlay sets
            // them.
            customUpdate = false;
            WorldMap.Instance.IsRegionColoringCustom = false;
            yield return base.Hide();
        }

        /// <summary>
        /// Recolours the regions every frame while shown, so the colours follow power as it
        /// changes.
        /// </summary>
        public override void Update() {
            base.Update();
            if (customUpdate) {
                UpdateColors();
            }
        }

        private void UpdateColors() {
            if (!IsScalingInPowerRange) {
                for (int i = 0; i < WorldMap.Instance.Regions.Count; i++) {
                    Region region = WorldMap.Instance.Regions[i];

                    float power = region.Power;
                    // Power serves directly as the Lerp factor, which is clamped to 0..1, so
                    // powers of 1 or more all show the max colour.
                    Color colorValue = Color.Lerp(PowerMinRegionColor, PowerMaxRegionColor, power);
                    region.SetColor(colorValue, RegionBorderColor);
                }
            } else {
                // Stretches the observed range to 0..1: powers 0.1, 0.4 and 0.7 map to 0, 0.5 and
                // 1. Equal powers give 0, the min colour.
                float minValue = 1f, maxValue = 0f;
                List<float> currentValues = new List<float>();
                for (int i = 0; i < WorldMap.Instance.Regions.Count; i++) {

                    float power = WorldMap.Instance.Regions[i].Power;
                    minValue = Mathf.Min(power, minValue);
                    maxValue = Mathf.Max(power, maxValue);
                    currentValues.Add(power);
                }

                for (int i = 0; i < WorldMap.Instance.Regions.Count; i++) {
                    float currentValue = Mathf.InverseLerp(minValue, maxValue, currentValues[i]);
                    Color colorValue = Color.Lerp(PowerMinRegionColor, PowerMaxRegionColor, currentValue);
                    WorldMap.Instance.Regions[i].SetColor(colorValue, RegionBorderColor);
                }
            }
        }

        private void ChangeColors() {
            WorldMap.Instance.IsRegionColoringCustom = true;
            WorldMap.Instance.BackgroundInnerColor = BackgroundInnerColor;
            WorldMap.Instance.BackgroundOuterColor = BackgroundOuterColor;
        }

        #region debug

        private void UpdateColorsDebug() {
            if (WorldMap.Instance == null) {
                return;
            }
            ChangeColors();
            WorldMap.Instance.UpdateRegionColorsInstant();
        }

        private void OnValidate() {
            if (UpdateOnValidate) {
                UpdateColorsDebug();
            }
        }
        #endregion

    }
}
