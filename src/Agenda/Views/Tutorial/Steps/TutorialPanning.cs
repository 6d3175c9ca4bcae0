/*
 * Tutorial step that unlocks its OK button after the player has panned the camera enough. Setup
 * resets the move counter and subscribes to camera moves, and Update polls the counter each frame.
 */
using Agenda.Map;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialPanning : TutorialStep
	{
		[Header("Setup")]
		public float Delay;
		public bool Pause;
		public int NumberOfMoves;

		private int currentMoves;

		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();

			currentMoves = 0;

			WorldCamera.Instance.OnMove.AddListener( OnMoveHandler );

			IsUsingFlashingImageImmediately = false;

			Show();
		}

		#endregion

		public override void Show()
		{
			base.Show();
		}

		#region Overrides of TutorialStep

		protected override void Update()
		{
			// The test is strictly greater: with NumberOfMoves 3, the fourth move unlocks the
			// button. Once the button is interactable, this block no longer runs.
			if ( currentMoves > NumberOfMoves && OkButton.interactable == false )
			{
				WorldCamera.Instance.OnMove.RemoveListener( OnMoveHandler );

				if ( OkButtonTween != null )
				{
					OkButtonTween.ShowTimed();
				}

				OkButton.interactable = true;
				ButtonFlashingImage.SetActive(true);
				Sound.SoundBridge.Instance.PlayTutorialStepCompletedEffect();
			}
			
			base.Update();
		}

		#endregion

		public override void Hide()
		{
			base.Hide();
		}

		private void OnMoveHandler()
		{
			currentMoves++;
		}
	}
}
