/*
 * Lets the player pick a starting aspect from a toggle group and starts a new game with it. Setup
 * runs from Start. It localizes the texts, copies the tutorial flag into its toggle, and turns
 * each child of the toggle group into a registered aspect option labelled from AspectNameKeys by
 * child order. Choosing a toggle updates the aspect name and description, stores the index and
 * raises StartingAspectChanged. The start button writes the aspect into GameLogic, shows a loading
 * icon, clears the Interface stack and loads the gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Agenda.Views
{
    public class NewGameViewScreen : InterfaceScreen
    {
        [Header("Toggles")] public ToggleGroup StartingAspectOptionGroup;
        /// <summary>
        /// Setup fills this in child order, and its first entry is the toggle selected on open.
        /// </summary>
        [HideInInspector] public List<Toggle> StartingAspectOptionToggles = new List<Toggle>();

        [Header("UI")] public Text HeaderText;

        public Text DescriptionText;

        public Text AspectNameText;

        public Text AspectDescriptionText;

        public Text BackText;

        public Text StartGameText;

        public Button StartNewGameButton;

        public GameObject LoadingIconPrefab;

        public Toggle TutorialToggle;
        public Button BackButton;
        public float ShowableElementsHideTime = 0.5f;

        /// <summary>
        /// Raised with the chosen AspectType each time a toggle turns on, including the first
        /// toggle's selection during Setup.
        /// </summary>
        public SafeEvent<AspectType> StartingAspectChanged = new SafeEvent<AspectType>();

        /// <summary>
        /// Indexed by the toggle's sibling index, so its order must match the order of the toggles
        /// under StartingAspectOptionGroup and of AspectNameKeys.
        /// </summary>
        public List<AspectType> AspectTypes = new List<AspectType>
        {
            AspectType.Economy,
            AspectType.Politics,
            AspectType.Military,
            AspectType.Science,
            AspectType.Media
        };

        public int StartingAspectIndex = 0;

        [Header("Keys")] public string HeaderKey;

        public string DescriptionKey;
        /// <summary>
        /// Empty by default. It needs one key per aspect toggle, in the same order, because both
        /// the toggle handler and OnLanguageChanged index it by sibling index.
        /// </summary>
        public List<string> DescriptionKeysPerAspect = new List<string>();
        public string BackKey;
        public string StartGameKey;

        public List<string> AspectNameKeys = new List<string>
        {
            "aspect.economy.name",
            "aspect.politics.name",
            "aspect.military.name",
            "aspect.science.name",
            "aspect.media.name"
        };

        public override void Start()
        {
            Setup();
        }

        public void Setup()
        {
            // set up texts from localization
            HeaderText.text = Locale.Get(HeaderKey);
            DescriptionText.text = Locale.Get(DescriptionKey);
            BackText.text = Locale.Get(BackKey);
            StartGameText.text = Locale.Get(StartGameKey);
            TutorialToggle.isOn = GameLogic.Instance.IsShowingTutorial;

            // Every child of the group must carry a Toggle with a Text below it, and the child
            // count may not exceed AspectNameKeys.Count, since child i takes key i.
            for (int i = 0; i < StartingAspectOptionGroup.transform.childCount; i++)
            {
                Toggle child = StartingAspectOptionGroup.transform.GetChild(i).GetComponent<Toggle>();
                child.GetComponentInChildren<Text>().text = Locale.Get(AspectNameKeys[i]);
                child.group = StartingAspectOptionGroup;
                child.onValueChanged.AddListener(OnParameterOptionChanged);
                StartingAspectOptionGroup.RegisterToggle(child);
                StartingAspectOptionToggles.Add(child);
                // All toggles start off, so turning the first one on below changes its value and
                // fires OnParameterOptionChanged.
                child.isOn = false;
            }

            StartingAspectOptionToggles[0].isOn = true;
            StartingAspectOptionGroup.NotifyToggleOn(StartingAspectOptionToggles[0]);
            StartNewGameButton.onClick.AddListener(() => { StartNewGame(); });
            BackButton.onClick.AddListener(Interface.Instance.Pop);
        }

        /// <summary>
        /// Acts only when a toggle turns on, so the off event of the previous choice changes
        /// nothing. Example: picking the third child gives index 2, shows the name for
        /// "aspect.military.name" and raises StartingAspectChanged with AspectType.Military.
        /// </summary>
        public void OnParameterOptionChanged(bool value)
        {
            var activeToggles = new List<Toggle>(StartingAspectOptionGroup.ActiveToggles());
            int index = activeToggles[0].transform.GetSiblingIndex();
            if (value)
            {
                AspectNameText.text = Locale.Get(AspectNameKeys[index]);
                AspectDescriptionText.text = Locale.Get(DescriptionKeysPerAspect[index]);
                StartingAspectIndex = index;
                StartingAspectChanged.Invoke(AspectTypes[index]);
            }
        }

        private void StartNewGame()
        {
            // Disabled first so a second click cannot start the load twice.
            StartNewGameButton.interactable = false;
            Debug.Log("Startnewgame " + AspectTypes[StartingAspectIndex]);
            GameLogic.Instance.StartingAspect = AspectTypes[StartingAspectIndex];
            // Create the loading icon in the same canvas as the interface
            var loadingIconObject = Instantiate(LoadingIconPrefab);
            // Parented with false, so the icon keeps its prefab layout inside the interface's
            // canvas.
            loadingIconObject.GetComponent<RectTransform>().SetParent(Interface.Instance.GetComponent<RectTransform>(), false);
            // Empties the Interface stack so no menu screen stays pushed while the gameplay scene
            // loads.
            Interface.Instance.ClearStack(false);
            // Load the scene
            GameLogic.Instance.LoadGameplayScene(isLoadingFromFile:false);
        }

        #region Interface Item Methods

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
            HideElementsTimed();
            // Waits ShowableElementsHideTime so the timed hide can play before OnClose is raised.
            yield return new WaitForSeconds(ShowableElementsHideTime);
            OnClose.Invoke(this);
        }

        /// <summary>
        /// Listens only while enabled; OnDisable removes the listener again.
        /// </summary>
        private void OnEnable()
        {
            Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
        }

        private void OnDisable()
        {
            Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
        }

        /// <summary>
        /// Relabels every option toggle as well as the fixed texts, then reloads the details of
        /// whichever toggle is active.
        /// </summary>
        private void OnLanguageChanged(LanguageData data)
        {
            HeaderText.text = Locale.Get(HeaderKey);
            DescriptionText.text = Locale.Get(DescriptionKey);
            BackText.text = Locale.Get(BackKey);
            StartGameText.text = Locale.Get(StartGameKey);

            for (int i = 0; i < StartingAspectOptionGroup.transform.childCount; i++)
            {
                Toggle child = StartingAspectOptionGroup.transform.GetChild(i).GetComponent<Toggle>();
                child.GetComponentInChildren<Text>().text = Locale.Get(AspectNameKeys[i]);
            }
            var activeToggles = new List<Toggle>(StartingAspectOptionGroup.ActiveToggles());
            int index = activeToggles[0].transform.GetSiblingIndex();
            AspectNameText.text = Locale.Get(AspectNameKeys[index]);
            AspectDescriptionText.text = Locale.Get(DescriptionKeysPerAspect[index]);
        }
        #endregion
    }
}
