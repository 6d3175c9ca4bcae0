/*
 * Tutorial step that waits for any operation to start, then advances the tutorial and sets time
 * back to normal speed. Setup subscribes to the start event and shows the step, and OnDisable
 * unsubscribes.
 */
using Agenda.Operations;
using Agenda.Timing;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialOperationStart : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			OperationManager.Instance.OnOperationStart.AddListener(OnOperationStartHandler);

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

		private void OnOperationStartHandler(Operation operation)
		{
			Tutorial.Instance.NextStep();
			TimeManager.Instance.SetTimeScale(TimeScale.Normal);
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			OperationManager.Instance.OnOperationStart.RemoveListener(OnOperationStartHandler);
		}

		#endregion
	}
}
