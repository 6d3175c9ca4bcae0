/*
 * A tutorial step whose OK button pops the region view and which pauses time once, when the first
 * operation reaches half of its duration.
 */
using Agenda.Aspects;
using Agenda.Views;
using Agenda.Views.OperationSelect;
using Agenda.Sound;
using Agenda.Operations;
using Agenda.Timing;
using UnityEngine.UI;
using Advance.Utilities.ShowableElement;

namespace Agenda.Views.Tutorial
{
	public class TutorialOperationProgressPart1 : TutorialStep
	{
		public bool WillCheckOperationProgress = true;

		public override void Setup()
		{
			base.Setup();
			OkButton.onClick.AddListener(ExitRegionView);
			Show();
		}

		protected override void Update()
		{
			if (WillCheckOperationProgress && OperationManager.Instance.Operations[0].DurationProgress >= 0.5f)
			{
				// The flag is cleared first, so the pause happens only once and the player can
				// resume time afterwards.
				WillCheckOperationProgress = false;
				Agenda.Timing.TimeManager.Instance.SetTimeScale(Timing.TimeScale.Paused);
			}
		}

		private void ExitRegionView()
		{
			Interface.Instance.Pop();
		}

		private void OnTabSwitched(AspectType aspectType)
		{
			Tutorial.Instance.NextStep();
		}
	}
}
