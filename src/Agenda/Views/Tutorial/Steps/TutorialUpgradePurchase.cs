/*
 * Tutorial step that advances the tutorial on the first change to the agency's upgrade points, as
 * reported by the upgrade manager. Setup subscribes and shows the step, and OnDisable
 * unsubscribes.
 */
using Agenda.Agency.Upgrades;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialUpgradePurchase : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener( OnIncreaseLevelHandler ); 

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

		private void OnIncreaseLevelHandler(int oldValue, int newValue)
		{
			// Both values are ignored, so a rise or a fall advances the step.
			Tutorial.Instance.NextStep();	
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener( OnIncreaseLevelHandler );
		}

		#endregion
	}
}
