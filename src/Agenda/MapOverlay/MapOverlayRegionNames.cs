/*
 * Shows and hides the region name labels that are this object's children. The first Show gathers
 * every direct child once. Each Show then activates each label and starts its ShowableElement
 * timed show, while Hide starts the timed hide without deactivating the labels.
 */
namespace Agenda.MapOverlay {
    using Agenda.Views;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MapOverlayRegionNames : InterfaceScreen {
        public GameObject WorldSpaceRegionNamePrefab;

        private bool IsInitialized;
        private Transform _myTransform;

        public List<GameObject> RegionNames = new List<GameObject>();


        public override void Awake() {
            _myTransform = transform;
            base.Awake();
        }

        private void Initialize() {
            IsInitialized = true;
            // Runs once, so children added after the first Show are not included. Each child needs
            // a ShowableElement, since Show and Hide call it without a null check.
            RegionNames.Clear();
            for (int i = 0; i < _myTransform.childCount; i++) {
                RegionNames.Add(_myTransform.GetChild(i).gameObject);
            }
        }

        public override IEnumerator Show() {
            if (!IsInitialized) {
                Initialize();
            }

            for (int i = 0; i < RegionNames.Count; i++) {
                RegionNames[i].SetActive(true);
                RegionNames[i].GetComponent<Advance.Utilities.ShowableElement.ShowableElement>().ShowTimed();
            }
            yield return base.Show();
        }

        public override IEnumerator Hide() {
            for (int i = 0; i < RegionNames.Count; i++) {
                RegionNames[i].GetComponent<Advance.Utilities.ShowableElement.ShowableElement>().HideTimed();
            }
            yield return base.Hide();
        }

    }
}
