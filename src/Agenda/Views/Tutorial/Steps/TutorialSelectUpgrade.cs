/*
 * Tutorial step that advances when the player selects a node in the upgrade tree. Setup subscribes
 * to the tree's selection-change event and shows the step, and OnDisable unsubscribes.
 */
using Agenda.Views.UpgradeTree;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialSelectUpgrade : TutorialStep
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			UpgradeTree.UpgradeTree.Instance.SelectedChanged.AddListener( SelectedChangedHandler );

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

		private void SelectedChangedHandler(UpgradeTreeNode node)
		{
			// A change to a null node does not advance the step.
			if ( node != null )
			{
				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			UpgradeTree.UpgradeTree.Instance.SelectedChanged.RemoveListener( SelectedChangedHandler );
		}

		#endregion
	}
}
