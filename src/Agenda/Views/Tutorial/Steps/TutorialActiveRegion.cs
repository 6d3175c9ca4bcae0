/*
 * A tutorial step that limits world clicks to regions with a branch and moves the camera onto the
 * first such region. It advances the tutorial when a screen is pushed while a branched region is
 * selected. OnDisable lifts the click limit and removes the push listener.
 */
using Advance.Utilities.ShowableElement;
using Agenda.Sound;
using UnityEngine.UI;
using Advance;
using Agenda.Map;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialActiveRegion : TutorialStep
	{
		#region Setup / Show / Hide

		public override void Setup()
		{
			base.Setup();
			Interface.Instance.OnPush.AddListener(OnPushHandler);
			Show();
		}

		public override void Show()
		{
			WorldCamera.Instance.CanClickOnlyOnBranchedRegions = true;
			// Zoom-to-centre is switched on only for this one move and switched off again right
			// after it.
			WorldCamera.Instance.ShouldZoomToRegionCenter = true;
			WorldCamera.Instance.MoveToRegion(WorldMap.Instance.GetRegionsWithBranches()[0]);
			WorldCamera.Instance.ShouldZoomToRegionCenter = false;
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();
		}

		private void OnPushHandler(InterfaceScreen screen)
		{
			if (screen != null)
			{
				if (WorldMap.Instance.SelectedRegion != null && WorldMap.Instance.SelectedRegion.Branch)
				{
					Tutorial.Instance.NextStep();
				}
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			WorldCamera.Instance.CanClickOnlyOnBranchedRegions = false;
			Interface.Instance.OnPush.RemoveListener(OnPushHandler);
		}

		#endregion
	}
}
