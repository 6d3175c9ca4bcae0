/*
 * Tutorial step that grants one upgrade point on setup and advances once the world camera switches
 * to the upgrades window. OnDisable removes the window-change listener.
 */
using Agenda.Map;
using Agenda.Map.Windows;
using Agenda.Agency.Upgrades;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialUpgradeTree : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();
			// Each call to Setup adds another point, so running this step twice grants two points.
			AgencyUpgradeManager.Instance.RemainingUpgradePoints ++;
			WorldCamera.Instance.OnWindowChange.AddListener( OnWindowChangeHandler );

			Show();
		}
		
		#endregion

		public override void Show()
		{
			base.Show();

		}

		public override void Hide()
		{
			base.Hide();

		}

		private void OnWindowChangeHandler(CameraWindowType type)
		{
			if ( type == CameraWindowType.Upgrades)
			{
				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			WorldCamera.Instance.OnWindowChange.RemoveListener( OnWindowChangeHandler );
		}

		#endregion
	}
}
