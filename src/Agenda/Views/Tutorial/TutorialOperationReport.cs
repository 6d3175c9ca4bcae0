/*
 * Tutorial step that advances once the operation completed box is popped from the interface. Setup
 * subscribes to pop events and shows the step, and OnDisable unsubscribes.
 */
using Agenda.Map;
using UnityEngine;

namespace Agenda.Views.Tutorial
{
	public class TutorialOperationReport : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			Interface.Instance.OnPop.AddListener(OnInterfacePop);

			Show();
		}

		public override void Show()
		{
			base.Show();

		}

		public override void Hide()
		{
			base.Hide();

		}

		#endregion

		private void OnInterfacePop(InterfaceScreen screen)
		{
			// Pops of any other screen leave the step active.
			if ( screen is OperationCompletedBox )
			{
				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			Interface.Instance.OnPop.RemoveListener(OnInterfacePop);
		}

		#endregion
	}
}
