/*
 * Builds one toggle per weapon from the manager's list when Setup runs and lets the player pick
 * one to activate. Weapons already chosen show only their used-up image and take no input. The
 * first weapon not yet chosen starts selected, and each selectable toggle in WeaponToggleGroup
 * updates the name and description texts when switched on. OkButton activates whichever weapon is
 * selected at click time.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Agenda.AgencyWeapons;
using Agenda.Views;


namespace Agenda.Views
{
	public class AgencyWeaponsMessageBox : MessageBox
	{
		[Header("Agency Weapons UI")]
		public Text SelectedWeaponNameText;
		public Text SelectedWeaponDescriptionText;
		public ToggleGroup WeaponToggleGroup;
		public GameObject WeaponTogglePrefabItem;

		[Header("Agency Weapons selection")]
		public AgencyWeapon SelectedAgencyWeapon;

		public List<Toggle> AgencyWeaponToggles = new List<Toggle>();

		/// <summary>
		/// Each call instantiates another full set of toggles and adds another OK listener.
		/// </summary>
		public void Setup()
		{
			bool isFirstWeaponSelected = false;
			//For each weapon add a toggle
			for (int i = 0; i < AgencyWeaponsManager.Instance.AgencyWeapons.Count; i++)
			{
				AgencyWeapon agencyWeapon = AgencyWeaponsManager.Instance.AgencyWeapons[i];

				GameObject newGameObject = GameObject.Instantiate<GameObject>(WeaponTogglePrefabItem);
				// Passing false as worldPositionStays keeps the prefab's local layout values under
				// the group.
				newGameObject.GetComponent<RectTransform>().SetParent(WeaponToggleGroup.GetComponent<RectTransform>(), false);

				AgencyWeaponToggle agencyWeaponToggle = newGameObject.GetComponent<AgencyWeaponToggle>();
				agencyWeaponToggle.ToggleBackgroundImage.sprite = agencyWeapon.Image;
				agencyWeaponToggle.ToggleForegroundImage.sprite = agencyWeapon.Image;
				agencyWeaponToggle.UsedUpImage.sprite = agencyWeapon.Image;
				agencyWeaponToggle.WeaponNameText.text = agencyWeapon.Name;
				if (agencyWeapon.IsChosen)
				{
					agencyWeaponToggle.Toggle.enabled = false;
					agencyWeaponToggle.Toggle.interactable = false;
					agencyWeaponToggle.Toggle.isOn = false;
					agencyWeaponToggle.UsedUpImage.enabled = true;
					agencyWeaponToggle.ToggleBackgroundImage.enabled = false;
					agencyWeaponToggle.ToggleForegroundImage.enabled = false;
				}
				else
				{
					if (isFirstWeaponSelected == false)
					{
						agencyWeaponToggle.Toggle.isOn = true;
						isFirstWeaponSelected = true;
						SetSelectedWeapon(agencyWeapon);
					}
					else
					{
						agencyWeaponToggle.Toggle.isOn = false;
					}

					// The lambda captures this pass's agencyWeapon, a fresh local each iteration,
					// so each toggle selects its own weapon; switching a toggle off does nothing.
					agencyWeaponToggle.Toggle.onValueChanged.AddListener( set => { if (set) { SetSelectedWeapon(agencyWeapon); } } );
					agencyWeaponToggle.Toggle.group = WeaponToggleGroup;
					WeaponToggleGroup.RegisterToggle(agencyWeaponToggle.Toggle);
				}
			}

			// If every weapon is already chosen, no selection happens and SelectedAgencyWeapon
			// keeps whatever value it held before.
			OkButton.onClick.AddListener(() => { AgencyWeaponsManager.Instance.ActivateWeapon(SelectedAgencyWeapon); });
		}

		void SetSelectedWeapon(AgencyWeapon weapon)
		{
			this.SelectedAgencyWeapon = weapon;
			SelectedWeaponNameText.text = weapon.Name;
			SelectedWeaponDescriptionText.text = weapon.Description;
		}
	}
}
