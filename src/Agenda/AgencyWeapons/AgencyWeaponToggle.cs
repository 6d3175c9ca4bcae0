/*
 * Inspector references for one weapon entry's toggle, its three images and name label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.AgencyWeapons
{
	public class AgencyWeaponToggle : MonoBehaviour
	{
		public Toggle Toggle;
		public Image ToggleForegroundImage;
		public Image ToggleBackgroundImage;
		public Image UsedUpImage;
		public Text WeaponNameText;
	}
}
