/*
 * Tutorial step that moves the camera to the first world activity and, when OK is clicked, selects
 * the first region with a branch and opens the region view on it.
 */
using Agenda.Map;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Sound;
using UnityEngine;

namespace Agenda.Views.Tutorial
{
	public class TutorialOperationProgressPart2 : TutorialStep
	{
		public Vector2 CameraOffset = new Vector2(-1, 0);

		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			OkButton.onClick.AddListener(EnterRegionView);

			Show();

			var activityPosition = Agenda.WorldActivity.WorldActivityDisplayManager.Instance.Activities[0].transform.position;
			// This needs at least one activity. The default offset lands one unit to the left of
			// it.
			WorldCamera.Instance.Move ((Vector2)activityPosition + CameraOffset);
		}

		#endregion

		private void EnterRegionView()
		{
			Agenda.Regions.Region focusRegion = null;

			for ( int i = 0; i < WorldMap.Instance.Regions.Count; i++)
			{
				// The first region in list order with Branch set is chosen; if there is none,
				// focusRegion stays null.
				if (WorldMap.Instance.Regions[i].Branch)
				{
					focusRegion = WorldMap.Instance.Regions[i];
					break;
				}
			}

			WorldMap.Instance.SelectedRegion = focusRegion;

			Interface.Instance.RegionView();
			WorldCamera.Instance.MoveToRegion(focusRegion);
		}

		private void OnTabSwitched(Aspects.AspectType aspectType)
		{
			Tutorial.Instance.NextStep();
		}
	}
}
