using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Advance.Utilities.ShowableElement;
using Agenda.Aspects;
using Agenda.Timing;

namespace Agenda.Views.WorldView
{
    /// <summary>
    /// The world view's HUD: the agency's resources (as counted by Agency's dummy values),
    /// influence, exposure and the date. Screens that cover the map hide it, with the agency
    /// weapons bar, and show it again.
    /// </summary>
    public class WorldViewAgenda : MonoBehaviour
    {
        public static WorldViewAgenda Instance;

        public List<ShowableElement> Elements = new List<ShowableElement>();

        /// <summary>
        /// One per aspect, in AspectType order.
        /// </summary>
        public List<Text> ResourceTexts = new List<Text>();
        public Text InfluenceText;
        public Text ExposureText;
        public Text DateText;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            Agency.Agency agency = Agency.Agency.Instance;
            for (int i = 0; i < ResourceTexts.Count; i++)
            {
                ResourceTexts[i].text = Mathf.RoundToInt(agency.GetResourceDummy((AspectType)i)).ToString();
            }
            InfluenceText.text = Mathf.RoundToInt(agency.Influence * 100f) + "%";
            ExposureText.text = Mathf.RoundToInt(agency.Exposure * 100f) + "%";
            DateText.text = TimeManager.Instance.DateDDMMYYYY;
        }

        public void Show()
        {
            foreach (ShowableElement element in Elements)
            {
                element.ShowTimed();
            }
            AgencyWeaponsBar.Instance.Show();
        }

        public void Hide()
        {
            foreach (ShowableElement element in Elements)
            {
                element.HideTimed();
            }
            AgencyWeaponsBar.Instance.Hide();
        }
    }
}
