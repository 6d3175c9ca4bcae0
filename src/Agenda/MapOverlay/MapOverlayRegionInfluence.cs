/*
 * Colours every region between a min and a max colour by its influence and recomputes the colours
 * every frame while shown. Show sets customUpdate, marks the WorldMap colouring as custom, sets
 * the background colours and applies region colours before asking the map to recolour. Hide clears
 * both flags. Influence is either a region's average or its total divided by the number of
 * AspectType values, and it can optionally be stretched across the range observed among all
 * regions.
 */
namespace Agenda.MapOverlay {
    using Advance.Utilities.ShowableElement;
    using Agenda.Aspects;
    using Agenda.Localization;
    using Agenda.Map;
    using Agenda.Regions;
    using Agenda.Views;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapOverlayRegionInfluence : InterfaceScreen {
        public Color InfluenceMinRegionColor = Color.white;
        public Color InfluenceMaxRegionColor = Color.white;
        public Color RegionBorderColor = Color.white;

        public Color BackgroundInnerColor = Color.white;
        public Color BackgroundOuterColor = Color.white;

        public bool IsScalingInInfluenceRange;

        public bool IsInfluenceAverage = true;

        public bool customUpdate;

        [Header("Debug")]
        public bool UpdateOnValidate;

        public override IEnumerator Show() {
            customUpdate = true;
            ChangeColors();
            WorldMap.Instance.UpdateRegionColors();
            yield return base.Show();
        }

        public override IEnumerator Hide() {
            customUpdate = false;
            WorldMap.Instance.IsRegionColoringCustom = false;
            yield return base.Hide();
        }

        private void UpdateColors() {
            // Counts the AspectType enum members. For example, a total influence of 1.5 with 3
            // aspect types gives 0.5.
            float aspectCount = Enum.GetValues(typeof(AspectType)).Length;
            List<Region> regions = WorldMap.Instance.Regions;

            if (!IsScalingInInfluenceRange) {
                for (int i = 0; i < regions.Count; i++) {
                    Region region = regions[i];

                    float influence = IsInfluenceAverage ? region.AverageInfluence : region.TotalInfluence / aspectCount;
                    // Color.Lerp clamps its factor to 0..1, so influence above 1 shows the max
                    // colour and influence below 0 shows the min colour.
                    Color colorValue = Color.Lerp(InfluenceMinRegionColor, InfluenceMaxRegionColor, influence);
                    region.SetColor(colorValue, RegionBorderColor);
                }
            } else {
                // The starting bounds of 1 and 0 mean the observed range never starts above 1 or
                // ends below 0. With influences 0.2 and 0.6 the range is 0.2..0.6, so 0.2 gets the
                // min colour and 0.6 the max.
                float minValue = 1f, maxValue = 0f;
                List<float> currentValues = new List<float>();
                for (int i = 0; i < regions.Count; i++) {
                    Region region = regions[i];

                    float influence = IsInfluenceAverage ? region.AverageInfluence : region.TotalInfluence / aspectCount;
                    minValue = Mathf.Min(influence, minValue);
                    maxValue = Mathf.Max(influence, maxValue);
                    currentValues.Add(influence);
                }

                for (int i = 0; i < regions.Count; i++) {
                    // If every region has the same value, InverseLerp gives 0, the min colour.
                    float currentValue = Mathf.InverseLerp(minValue, maxValue, currentValues[i]);
                    Color colorValue = Color.Lerp(InfluenceMinRegionColor, InfluenceMaxRegionColor, currentValue);
                    regions[i].SetColor(colorValue, RegionBorderColor);
                }
            }


        }

        /// <summary>
        /// customUpdate is true only between Show and Hide, so only then do the colours follow
        /// influence as it changes.
        /// </summary>
        public override void Update() {
            base.Update();
            if (customUpdate) {
                UpdateColors();
            }
        }

        /// <summary>
        /// Also calls UpdateColors, so the regions already carry this overlay's colours when Show
        /// then asks WorldMap to recolour.
        /// </summary>
        public void ChangeColors() {
            WorldMap.Instance.IsRegionColoringCustom = true;
            WorldMap.Instance.BackgroundInnerColor = BackgroundInnerColor;
            WorldMap.Instance.BackgroundOuterColor = BackgroundOuterColor;
            UpdateColors();
        }

        #region debug

        public void UpdateColorsDebug() {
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
