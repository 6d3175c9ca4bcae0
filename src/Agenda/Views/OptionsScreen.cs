/*
 * Options screen that forwards input from its volume sliders, tips toggle and language buttons to
 * the SoundManager, GameLogic and Locale singletons. Awake builds one button per Locale language,
 * sets the localized title and back text, and syncs the tips toggle. Start hides the elements at
 * once and wires the sliders. Show loads the current volumes into the sliders. Open subscribes to
 * language changes and Close unsubscribes, so the title and back text refresh only between those
 * two calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Gameplay;
using Agenda.Localization;
using Agenda.Sound;

namespace Agenda.Views
{
	public class OptionsScreen : InterfaceScreen
	{
		[Header("Interface")]
		public Button BackButton;
		
		[Header("Sound Options")]
		public Slider SliderVolumeSoundEffects;
		public Slider SliderVolumeMusic;

		[Header("Language Options")]
		public RectTransform LanguageButtonParent;
		public GameObject LanguageButtonPrefab;
		public Text TitleText;
		public Text BackText;
		
		[Header("Gameplay Options")]
		public Toggle ToggleGameplayTips;

		/// <summary>
		/// Seconds that Close waits after starting the timed hide, before it raises OnClose.
		/// </summary>
		public float ShowableElementsHideTime = 0.5f;

		public string TitleKey = "language_options.title";
		public string BackKey = "language_options.back";
		
		public override void Awake()
		{
			base.Awake();

			// Back pops this screen off the Interface stack.
			BackButton.onClick.AddListener(Interface.Instance.Pop);

			var count = Locale.Instance.GetLanguageCount();
			for (int i = 0; i < count; i++)
			{
				var button = Instantiate(LanguageButtonPrefab).GetComponent<Button>();
				// Copy the loop variable so each lambda captures its own index; capturing i
				// directly would make every button pass count.
				var index = i;
				button.onClick.AddListener(() => ChangeLanguage(index));
				button.transform.SetParent(LanguageButtonParent);
				var text = button.GetComponentInChildren<Text>();
				// Labels use the language active during Awake and are not refreshed by
				// OnLanguageChanged.
				text.text = Locale.Get(Locale.Instance.GetLanguageAtIndex(i).Key);
			}

			// Runs once directly because the language-change listener is only added in Open; the
			// data argument is ignored.
			OnLanguageChanged(Locale.Instance.GetCurrentLanguage());

			// Set before the listener is added so this initial sync does not call SetTutorialFlag.
			ToggleGameplayTips.isOn = GameLogic.Instance.IsShowingTutorial;
			ToggleGameplayTips.onValueChanged.AddListener(OnToggleGameplayTipsChanged);
		}
		
		public override void Start()
		{
			base.Start();

			HideElementsInstant();
			// Listeners are added only after the instant hide, so later changes to a slider's
			// value reach SoundManager.
			SliderVolumeSoundEffects.onValueChanged.AddListener(OnVolumeSoundEffectsChanged);
			SliderVolumeMusic.onValueChanged.AddListener(OnVolumeMusicChanged);
		}
		
		private void OnToggleGameplayTipsChanged(bool value)
		{
			GameLogic.Instance.SetTutorialFlag(value);
		}

		private void OnVolumeSoundEffectsChanged(float value)
		{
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
		
		private void ChangeLanguage(int index)
		{
			Locale.Instance.SetLanguage(index);
		}

		private void OnLanguageChanged(LanguageData data)
		{
			TitleText.text = Locale.Get(TitleKey);
			BackText.text = Locale.Get(BackKey);
		}

		#region Screens

		public override IEnumerator Show()
		{
			ShowElementsTimed();
			// Setting value fires the Start listeners if it changes, which writes the same volume
			// back to SoundManager.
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
			Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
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
			Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
			HideElementsTimed();
			// Lets the timed hide play out before OnClose tells the owner the screen is closed.
			yield return new WaitForSeconds(ShowableElementsHideTime);
			OnClose.Invoke(this);
		}

		#endregion
	}
}
