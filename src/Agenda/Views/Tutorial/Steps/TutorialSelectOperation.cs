/*
 * Tutorial step that advances once the interface pushes an operation selection screen. Setup
 * subscribes to the interface's push event and shows the step, and OnDisable unsubscribes.
 */
using Agenda.Views.OperationSelect;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialSelectOperation : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			Interface.Instance.OnPush.AddListener(OnPushHandler);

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

		private void OnPushHandler(InterfaceScreen screen)
		{
			// Pushes of any other screen type are ignored, and the step stays active.
			if ( screen is OperationSelectScreen )
			{
				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			Interface.Instance.OnPush.RemoveListener(OnPushHandler);
		}

		#endregion
	}
}
