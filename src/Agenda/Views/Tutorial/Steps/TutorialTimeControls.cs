/*
 * Tutorial step that advances after the player has changed the time scale TimeScaleChanges times,
 * counted through the time manager's change event.
 */
using Agenda.Timing;
using UnityEngine;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialTimeControls : TutorialStep
	{
		[Header("Setup")]
		public int TimeScaleChanges = 2;

		public int CurrentChanges;

		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			TimeManager.Instance.OnTimeScaleChange.AddListener( OnTimeScaleChangeHandler );

			Show();
		}

		private void OnTimeScaleChangeHandler(TimeScale scale)
		{
			CurrentChanges++;

			// With the default of 2, the second change advances the tutorial. The listener is
			// removed before NextStep, so further changes are not counted.
			if ( CurrentChanges >= this.TimeScaleChanges )
			{
				TimeManager.Instance.OnTimeScaleChange.RemoveListener( OnTimeScaleChangeHandler );

				Tutorial.Instance.NextStep();
			}
		}


		#region Overrides of TutorialStep

		protected override void OnDisable()
		{
			base.OnDisable();

			Timing.TimeManager.Instance.OnTimeScaleChange.RemoveListener( OnTimeScaleChangeHandler );
		}

		#endregion

		#endregion
	}
}
