/*
 * Cycles through the overlay screens among this object's children. Start collects the active and
 * enabled InterfaceScreen children in hierarchy order and shows the first. ChangeOverlay hides the
 * current one, advances cyclically and shows the next, and RefreshOverlay returns to the first.
 * Each switch sets the name label through Locale from MapOverlayNames at the same index, so the
 * names must follow the children's order.
 */
namespace Agenda.MapOverlay {
    using Agenda.Localization;
    using Agenda.Views;
    using System.Collections.Generic;
    using UnityEngine;
    using Advance.Utilities.ShowableElement;
    using UnityEngine.UI;

    public class MapOverlayManager : MonoBehaviour {

        /// <summary>
        /// Assigned in Awake, so with several managers the last to wake holds it.
        /// </summary>
        public static MapOverlayManager Instance;

        public int currentMapOverlayIndex;

        private List<InterfaceScreen> MapOverlays = new List<InterfaceScreen>();
        private bool IsInitialized;
        public List<string> MapOverlayNames = new List<string>() {
            "world_view.overlay.branches",
            "world_view.overlay.influence",
            "world_view.overlay.power"
        };
        public Text MapOverlayNameText;
        public ShowableElement MapOverlayNameShowableElement;

        private void Awake() {
            Instance = this;
        }

        private void Start() {
            MapOverlays.Clear();

            Debug.Log("Map overlay manager start");
            InterfaceScreen[] screens = GetComponentsInChildren<InterfaceScreen>();


            for (int i = 0; i < screens.Length; i++) {
                // Inactive or disabled children are left out, and the set collected here stays
                // fixed for the cycle.
                if (screens[i].isActiveAndEnabled) {
                    MapOverlays.Add(screens[i]);
                }
            }

            Debug.Log("Start overlay count " + MapOverlays.Count);
            // IsInitialized is still false here, so this first call only shows overlay 0 without
            // hiding anything.
            ChangeOverlay();
        }

        /// <summary>
        /// Hides the current overlay, jumps back to the first and shows it.
        /// </summary>
        public void RefreshOverlay() {
            // Hide and Show start as separate coroutines in the same frame, so the two transitions
            // overlap rather than running one after the other.
            StartCoroutine(MapOverlays[currentMapOverlayIndex].Hide());
            currentMapOverlayIndex = 0;
            StartCoroutine(MapOverlays[currentMapOverlayIndex].Show());

            MapOverlayNameText.text = Locale.Get(MapOverlayNames[currentMapOverlayIndex]);
            MapOverlayNameShowableElement.ShowTimed();
        }

        public void ChangeOverlay() {
            if (IsInitialized) {
                StartCoroutine(MapOverlays[currentMapOverlayIndex].Hide());
                // With 3 overlays, index 2 wraps to 0. An empty list makes this modulo divide by
                // zero.
                currentMapOverlayIndex = (currentMapOverlayIndex + 1) % MapOverlays.Count;
                StartCoroutine(MapOverlays[currentMapOverlayIndex].Show());

                MapOverlayNameText.text = Locale.Get(MapOverlayNames[currentMapOverlayIndex]);
                MapOverlayNameShowableElement.ShowTimed();
            } else {
                IsInitialized = true;
                StartCoroutine(MapOverlays[currentMapOverlayIndex].Show());

                MapOverlayNameText.text = Locale.Get(MapOverlayNames[currentMapOverlayIndex]);
                MapOverlayNameShowableElement.ShowTimed();
            }
        }
    }
}
