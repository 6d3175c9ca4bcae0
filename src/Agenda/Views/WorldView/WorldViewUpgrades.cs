/*
 * Keeps a world-view button and a badge in step with the agency's remaining upgrade points. The
 * badge shows the count and is hidden while it is zero or less, and the button opens the upgrade
 * view only while the camera is in the map window.
 */
using Agenda.Agency.Upgrades;
using Agenda.Map;
using Agenda.Map.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.WorldView
{
	public class WorldViewUpgrades : MonoBehaviour
	{
		public static WorldViewUpgrades Instance;

		Button button;

		public RectTransform RemainingUpgradePointsParent;
		public Text          RemainingUpgradePointsText;

		
		void Awake()
		{
			Instance = this;

			button = GetComponentInChildren<Button>();
		}

		void Start()
		{
			// Clicks made while the camera is in any other window are ignored.
			button.onClick.AddListener(() =>
			{
				if( WorldCamera.Instance.CurrentWindow.Type == CameraWindowType.Map )
				{
					Interface.Instance.UpgradeView();
				}
			});

			AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener( OnUpgradePointsChanged );


			// The badge's starting state is set once here; after that only OnUpgradePointsChanged
			// updates it.
			if( AgencyUpgradeManager.Instance.RemainingUpgradePoints <= 0 )
			{
				RemainingUpgradePointsParent.gameObject.SetActive( false );
			}
			RemainingUpgradePointsText.text = AgencyUpgradeManager.Instance.RemainingUpgradePoints.ToString();
		}

		void OnUpgradePointsChanged( int oldValue, int newValue )
		{  
			// Visibility changes only when the value crosses zero, so going from 3 to 2 just
			// updates the text.
			if( newValue > 0 && oldValue <= 0 )
			{
				RemainingUpgradePointsParent.gameObject.SetActive( true );
			}
			else if( newValue <= 0 && oldValue > 0 )
			{
				RemainingUpgradePointsParent.gameObject.SetActive( false );
			}

			RemainingUpgradePointsText.text = newValue.ToString();
		}
	}
}
