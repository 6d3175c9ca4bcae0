/*
 * Tutorial step that shows itself after a delay and, while shown, highlights the desired-power
 * display on the region view screen, pausing time when Pause is set. Hide stops the highlight
 * again.
 */
using Agenda.Timing;
using System.Collections;
using UnityEngine;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialRegionDesiredPower : TutorialInstantShow
	{
		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			// Delay and Pause are not declared here; they are inherited.
			StartCoroutine(ShowDelay ( this.Delay ) );
		}

		#endregion

		private IEnumerator ShowDelay(float delay)
		{
			yield return new WaitForSeconds(delay);

			Show();
		}

		#region Show/Hide
		#region Overrides of TutorialInstantShow

		public override void Show()
		{
			base.Show();

			if ( Pause )
			{
				TimeManager.Instance.SetTimeScale(TimeScale.Paused);
			}

			Interface.Instance.RegionViewScreenInstance.StartTweenDesiredPower();
		}

		public override void Hide()
		{
			base.Hide();

			Interface.Instance.RegionViewScreenInstance.StopTweenDesiredPower();
		} 
		#endregion

		#endregion
	}
}
