/*
 * A tutorial step that plays an optional clip on setup, then shows itself after Delay seconds
 * through a coroutine.
 */
using System.Collections;
using Advance.Utilities.ShowableElement;
using Agenda.Sound;
using Agenda.Views.Tutorial;
using UnityEngine;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialInstantShow : TutorialStep
	{
		[Header("Setup")]
		public float Delay;
		public bool Pause;

		[Header("Audio On Setup")]
		public AudioClip AudioClip;

		#region Setup / Show / Hide
		public override void Setup()
		{
			base.Setup();
			if (AudioClip != null)
			{
				SoundManager.Instance.PlaySoundEffect(AudioClip, -1);
			}
			StartCoroutine(ShowDelay(Delay));
		}

		private IEnumerator ShowDelay(float delay)
		{
			// A Delay of zero still waits until the next frame before Show runs.
			yield return new WaitForSeconds(delay);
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
	}

}
