/*
 * Base for a single tutorial step. Setup hides the step at once. Show applies the step's time
 * scale, slides the box in, and turns on the backgrounds, the highlights (immediately or after
 * HighlightsParentDelay) and the listed scripts. Hide reverses these, and only deactivates the
 * object and raises OnHide when the box's hide tween finishes. The message text follows the
 * current language and uses MobileMessageKey on mobile platforms when that key is set.
 */
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Agenda.Views.Tutorial;
using Agenda.Map.Windows;
using Agenda.Localization;
using Agenda.Timing;

namespace Agenda.Views.Tutorial
{
	public abstract class TutorialStep : MonoBehaviour
	{
		public TimeScale ShowTimeScale;
		public bool ContinueTimeAfterClose = false;
		#region Elements
		[Header("Elements")]
		public GameObject Box;
		public Button OkButton;
		public ShowableElement OkButtonTween;
		public GameObject BackgroundsParent;
		public GameObject HighlightsParent;
		public float HighlightsParentDelay;
		public GameObject ButtonFlashingImage;
		#endregion
		#region Texts
		public bool CanPlayerChangeTimeScale = true;
		public bool IsUsingFlashingImageImmediately = true;
		[Header("Texts")]
		public string DefaultMessageKey;
		public string MobileMessageKey;
		public Text Text;
		#endregion
		#region Scripts
		[Header("Scripts To Enable Disable")]
		public List<MonoBehaviour> ScriptsToEnable = new List<MonoBehaviour>();
		#endregion
		public SafeEvent OnHide = new SafeEvent();

		private void Start()
		{
			UpdateLanguage();
		}

		/// <summary>
		/// Paired with OnDisable, so only active steps refresh their text when the language
		/// changes; Start sets the first text.
		/// </summary>
		protected virtual void OnEnable()
		{
			Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
		}

		protected virtual void OnDisable()
		{
			Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
		}

		private void OnLanguageChanged(LanguageData data)
		{
			UpdateLanguage();
		}

		private void UpdateLanguage()
		{
			string key = DefaultMessageKey;
			// A null or empty mobile key falls back to DefaultMessageKey, so a mobile key is only
			// needed where the text differs.
			if (Application.isMobilePlatform && !string.IsNullOrEmpty(MobileMessageKey))
			{
				key = MobileMessageKey;
			}
			Text.text = Locale.Get(key);
		}

		protected virtual void Update()
		{

		}

		/// <summary>
		/// Show passes true and Hide passes false, so each listed script is enabled while the step
		/// is shown.
		/// </summary>
		private void ScriptsEnable(bool enabled)
		{
			for (int i = 0; i < ScriptsToEnable.Count; i++)
			{
				ScriptsToEnable[i].enabled = enabled;
			}
		}

		public virtual void Setup()
		{
			BackgroundsParent.SetActive(false);
			HighlightsParent.SetActive(false);
			Box.GetComponent<ShowableElementPositionUI>().HideInstant();
		}

		public virtual void Show()
		{
			TimeManager.Instance.SetTimeScale(this.ShowTimeScale);
			Box.GetComponent<ShowableElementPositionUI>().ShowTimed();
			BackgroundsParent.SetActive(true);
			if (HighlightsParentDelay <= 0f)
			{
				TurnOnHighlights();
			}
			else
			{
				// With a delay of 0.5, the highlights appear half a second after Show; this call
				// finds the method by its string name.
				Invoke("TurnOnHighlights", HighlightsParentDelay);
			}

			if(IsUsingFlashingImageImmediately && ButtonFlashingImage != null) { ButtonFlashingImage.SetActive(true); } 

			ScriptsEnable(true);
		}

		void TurnOnHighlights()
		{
			HighlightsParent.SetActive(true);
		}

		public virtual void Hide()
		{
			// A step hidden before the delay has passed keeps its highlights off.
			CancelInvoke("TurnOnHighlights");
			BackgroundsParent.SetActive(false);
			HighlightsParent.SetActive(false);
			ScriptsEnable(false);
			ShowableElementPositionUI interfaceElement = Box.GetComponent<ShowableElementPositionUI>();
			// OnHide and the deactivation wait for the box's hide tween to complete rather than
			// happening at once.
			interfaceElement.OnHide.AddListener((ShowableElement ShowableElement) =>
			{
				OnHide.Invoke();
				this.gameObject.SetActive(false);
			});
			interfaceElement.HideTimed();

            // Without this flag, the time scale set in Show stays in force after the step closes.
            if(ContinueTimeAfterClose)
			{
				// adjust timescale, either with players choice time, or continue
				TimeManager.Instance.SetTimeAsPlayerChoice();
            }
		}
	}
}
