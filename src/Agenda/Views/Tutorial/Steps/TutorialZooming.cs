/*
 * Tutorial step that unlocks its OK button after the player has changed the camera's desired zoom
 * enough times. Setup resets the counter and subscribes to zoom changes, and Update polls the
 * counter each frame.
 */
using Agenda.Map;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.Tutorial.Steps
{
	public class TutorialZooming : TutorialStep
	{
		[Header("Setup")]
		public float Delay;
		public bool Pause;
		public int NumberOfZooms;

		private int currentZooms;

		#region Overrides of TutorialStep

		public override void Setup()
		{
			base.Setup();
			currentZooms = 0;

			WorldCamera.Instance.OnDesiredZoomChanged.AddListener( OnDesiredZoomChangedHandler );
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
			// The test is strictly greater: with NumberOfZooms 2, the third zoom change unlocks
			// the button. After that, the interactable check keeps this block from repeating.
			if ( currentZooms > NumberOfZooms && OkButton.interactable == false )
			{
				WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener( OnDesiredZoomChangedHandler );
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

		private void OnDesiredZoomChangedHandler(float oldZoom, float newZoom)
		{
			currentZooms++;
		}
	}
}
