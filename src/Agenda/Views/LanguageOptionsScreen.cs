/*
 * Awake builds one button per language once. Awake also fills the title and back texts for the
 * current language. Start then hides the elements, so nothing shows until Show. The screen follows
 * language changes only between Open and Close.
 */
using System.Collections;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views
{
	/// <summary>
	/// First-run language picker: one button per language sets that language and pops this screen,
	/// which lets MainMenuViewScreen push the menu. Back pops without a choice.
	/// </summary>
	public class LanguageOptionsScreen : InterfaceScreen
	{
		[Header("Interface")]
		public Button BackButton;

		[Header("Language Options")]
		public RectTransform LanguageButtonParent;
		public GameObject LanguageButtonPrefab;
		public Text TitleText;
		public Text BackText;

		public float ShowableElementsHideTime = 0.5f;

		public string TitleKey = "language_options.title";
		public string BackKey = "language_options.back";

		public override void Awake()
		{
			base.Awake();

			BackButton.onClick.AddListener(Interface.Instance.Pop);

			for (int i = 0; i < Locale.Instance.GetLanguageCount(); i++)
			{
				LanguageData language = Locale.Instance.GetLanguageAtIndex(i);
				// Each button's label is set once here, in the language current during Awake.
				var button = Instantiate(LanguageButtonPrefab).GetComponent<Button>();
				button.name = language.LanguageFolderName;
				// Copied so each handler keeps its own index.
				var index = i;
				button.onClick.AddListener(() => ChooseLanguage(index));
				button.transform.SetParent(LanguageButtonParent);
				button.GetComponentInChildren<Text>().text = Locale.Get(language.Key);
			}

			OnLanguageChanged(Locale.Instance.GetCurrentLanguage());
		}

		public override void Start()
		{
			base.Start();
			HideElementsInstant();
		}

		private void ChooseLanguage(int index)
		{
			Locale.Instance.SetLanguage(index);
			Interface.Instance.Pop();
		}

		private void OnLanguageChanged(LanguageData data)
		{
			TitleText.text = Locale.Get(TitleKey);
			BackText.text = Locale.Get(BackKey);
		}

		#region Screens

		public override IEnumerator Open()
		{
			// Removed again in Close, so a closed screen does not keep updating its texts.
			Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
			OnOpen.Invoke(this);
			yield break;
		}

		public override IEnumerator Show()
		{
			ShowElementsTimed();
			OnShow.Invoke(this);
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
			// OnClose waits for the hide time, so the timed hide can finish before listeners act
			// on the closed screen.
			yield return new WaitForSeconds(ShowableElementsHideTime);
			OnClose.Invoke(this);
		}

		#endregion
	}
}
