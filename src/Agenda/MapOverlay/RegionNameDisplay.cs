/*
 * Writes a region's FriendlyName, through ToString, into a UI Text when Setup is called.
 */
namespace Agenda.MapOverlay {
    using Agenda.Regions;
    using UnityEngine;
    using UnityEngine.UI;

    public class RegionNameDisplay : MonoBehaviour {

        public Text RegionNameText;

        public void Setup(Region region) {
            RegionNameText.text = region.FriendlyName.ToString();
        }
    }
}
