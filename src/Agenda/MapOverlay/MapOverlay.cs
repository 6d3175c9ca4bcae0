/*
 * Acts as a map overlay screen that, when shown, copies its five region colour sets and its
 * background colours into the shared WorldMap, asks the map to recolour, and then optionally
 * rescales each region by its role. With UpdateOnValidate ticked, each inspector edit applies the
 * colours at once through the debug path.
 */
namespace Agenda.MapOverlay {
    using Advance.Utilities;
    using Agenda.Map;
    using Agenda.Regions;
    using Agenda.Views;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MapOverlay : InterfaceScreen {

        #region colors
        [Header("Normal Colors")]
        public RegionColor BranchRegionColor;
        public RegionColor VisibleRegionColor;
        public RegionColor InvisibleRegionColor;

        [Header("Region View Colors")]
        public RegionColor SelectedRegionColor;
        public RegionColor OtherRegionColor;
        #endregion

        [Header("Debug")]
        public bool UpdateOnValidate;

        [Header("Background Color")]
        public Color BackgroundInnerColor = Color.white;
        public Color BackgroundOuterColor = Color.white;

        [Header("Scales")]
        public bool UseChangeScale;
        public float CommonScale = 1f;
        public float ScaleBranch = 10;
        public float ScaleNeighbour = 5;
        public float ScaleOther = 1;

        /// <summary>
        /// The colours must be copied before UpdateRegionColors so the map recolours with this
        /// overlay's values, and scaling follows before the base show runs.
        /// </summary>
        public override IEnumerator Show() {
            ChangeColors();
            WorldMap.Instance.UpdateRegionColors();
            ChangeScale();
            yield return base.Show();
        }

        private void ChangeColors() {
            WorldMap worldMap = WorldMap.Instance;
            worldMap.BranchRegionColor.CopyFrom(BranchRegionColor);
            worldMap.VisibleRegionColor.CopyFrom(VisibleRegionColor);
            worldMap.InvisibleRegionColor.CopyFrom(InvisibleRegionColor);
            worldMap.SelectedRegionColor.CopyFrom(SelectedRegionColor);
            worldMap.OtherRegionColor.CopyFrom(OtherRegionColor);
            worldMap.BackgroundInnerColor = BackgroundInnerColor;
            worldMap.BackgroundOuterColor = BackgroundOuterColor;
        }

        /// <summary>
        /// The branch check comes first, so a visible branch region gets ScaleBranch. Visible
        /// non-branch regions get ScaleNeighbour and the rest get ScaleOther, which with the
        /// defaults is 10, 5 and 1.
        /// </summary>
        private void ChangeScale() {
            if (!UseChangeScale) {
                return;
            }
            List<Region> regions = WorldMap.Instance.Regions;
            List<Region> neighbours = WorldMap.Instance.GetVisibleRegions();
            for (int i = 0; i < regions.Count; i++) {
                if (regions[i].Branch) {
                    regions[i].SetScale(ScaleBranch);
                } else if (neighbours.Contains(regions[i])) {
                    regions[i].SetScale(ScaleNeighbour);
                } else {
                    regions[i].SetScale(ScaleOther);
                }
            }

        }


        #region debug

        /// <summary>
        /// Returns early when no WorldMap instance exists, because OnValidate also fires while
        /// editing outside play.
        /// </summary>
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


        [ContextMenu("Set To Invisible Region Color")]
        private void SetRegionsToInvisibleRegionColor() {
            // Setting sharedMaterial changes the material asset itself, so every renderer sharing
            // that material takes the invisible fill colour.
            Region[] regions = FindObjectsOfType<Region>();
            for (int i = 0; i < regions.Length; i++) {
                regions[i].GetComponentInChildren<MeshRenderer>().sharedMaterial.color = InvisibleRegionColor.FillColor;
            }

        }
        #endregion
    }
}
