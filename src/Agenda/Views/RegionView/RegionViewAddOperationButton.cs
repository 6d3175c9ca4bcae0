/*
 * Holds a Button reference and logs an error each time its Awake runs.
 */
using Agenda.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Agenda.Views.RegionView
{
	public class RegionViewAddOperationButton : MonoBehaviour
	{
		public Button Button;

		private void Awake()
		{
			Debug.LogError("Obsolete script, remove.");
		}
	}
}
