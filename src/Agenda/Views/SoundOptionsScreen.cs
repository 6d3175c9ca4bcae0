/*
 * Screen with sliders that set SoundManager effects and music volume. Start hides the elements at
 * once, wires Back to pop the screen, and attaches the slider listeners. Show copies the current
 * volumes into the sliders. Close starts the timed hide and raises OnClose only after
 * ShowableElementsHideTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Sound;

namespace Agenda.Views
{
	public class SoundOptionsScreen : InterfaceScreen
	{
		[Header("Interface")]
		public Button BackButton;
		
		public Toggle ToggleVolumeSoundEffects;
		public Slider SliderVolumeSoundEffects;
		
		public Toggle ToggleVolumeMusic;
		public Slider SliderVolumeMusic;

		/// <summary>
		/// Seconds Close waits after HideElementsTimed before raising OnClose.
		/// </summary>
		public float ShowableElementsHideTime = 0.5f;
		
		public override void Start()
		{
			HideElementsInstant();
			BackButton.onClick.AddListener(Interface.Instance.Pop);
			SliderVolumeSoundEffects.onValueChanged.AddListener(OnVolumeSoundEffectsChanged);
			SliderVolumeMusic.onValueChanged.AddListener(OnVolumeMusicChanged);
		}
		
		private void OnVolumeSoundEffectsChanged(float value)
		{
			// Volume changes are dropped when no SoundManager instance exists.
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.EffectsVolume = value;
			}
		}

		private void OnVolumeMusicChanged(float value)
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.MusicVolume = value;
			}
		}

		#region Screens

		public override IEnumerator Show()
		{
			ShowElementsTimed();
			// Because the listeners were added in Start, assigning these values feeds any changed
			// volume straight back into SoundManager.
			if (SoundManager.Instance != null)
			{
				SliderVolumeMusic.value = SoundManager.Instance.MusicVolume;
				SliderVolumeSoundEffects.value = SoundManager.Instance.EffectsVolume;
			}

			OnShow.Invoke(this);

			yield break;
		}

		public override IEnumerator Open()
		{
			OnOpen.Invoke(this);
			yield break;
		}

		public override IEnumerator Hide()
		{
			HideElementsTimed();
			OnHide.Invoke(this);
			yield break;
		}

		public override IEnumerator Close()
		{
			HideElementsTimed();
			// Waiting lets the hide finish before OnClose fires.
			yield return new WaitForSeconds(ShowableElementsHideTime);
			OnClose.Invoke(this);
		}

		#endregion
	}
}
