/*
 * Tutorial step that advances when an interface pop leaves the screen stack empty. Setup
 * subscribes to pop events and shows the step, and OnDisable unsubscribes.
 */
namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialWorldView : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			Interface.Instance.OnPop.AddListener(OnPopHandler);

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

		#region Event Handlers
		
		private void OnPopHandler(InterfaceScreen screen)
		{
			// The popped screen is not checked; only the resulting stack size matters.
			if ( Interface.Instance.Stack.Count == 0 )
			{
				Tutorial.Instance.NextStep();
			}
		}

		#endregion

		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			Interface.Instance.OnPop.RemoveListener(OnPopHandler);
		}

		#endregion
	}
}
