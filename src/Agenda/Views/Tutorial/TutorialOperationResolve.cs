/*
 * Tutorial step that blocks resolving all operations at once. It advances either when one
 * operation is resolved or when the interface pushes any screen other than the region view.
 * OnDisable restores the flag and removes both listeners.
 */
using Agenda.Operations;
using UnityEngine;

namespace Agenda.Views.Tutorial
{
	public class TutorialOperationResolve : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			Interface.Instance.RegionViewScreenInstance.CanResolveAllOperations = false;
			OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolveHandler);
			Interface.Instance.OnPush.AddListener(OnInterfacePush);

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

		private void OnInterfacePush(InterfaceScreen screen)
		{
			// A push of the region view screen itself does not advance the step.
			if ( !( screen is RegionView.RegionViewScreen ) )
			{
				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			Interface.Instance.RegionViewScreenInstance.CanResolveAllOperations = true;
			OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolveHandler);
			Interface.Instance.OnPush.RemoveListener(OnInterfacePush);
		}

		#endregion

		private void OnOperationResolveHandler(Operation operation, bool isSuccess)
		{
			// Success and failure advance the step alike.
			Tutorial.Instance.NextStep();
		}
	}
}
