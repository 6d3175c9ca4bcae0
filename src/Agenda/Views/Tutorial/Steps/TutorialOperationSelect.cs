/*
 * Tutorial step that advances once any operation is selected. Setup subscribes to the operation
 * manager's selection event and shows the step, and OnDisable unsubscribes.
 */
using Agenda.Operations;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialOperationSelect : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			OperationManager.Instance.OnOperationSelected.AddListener(OnOperationSelectedHandler);

			Show();
		}

		#endregion

		private void OnOperationSelectedHandler(Operation operation)
		{
			// The selected operation is not inspected, so any selection counts.
			Tutorial.Instance.NextStep();	
		}

		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			OperationManager.Instance.OnOperationSelected.RemoveListener(OnOperationSelectedHandler);
		}

		#endregion
	}
}
