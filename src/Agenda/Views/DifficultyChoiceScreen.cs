/*
 * Lets the player pick a starting difficulty from a group of toggles, shows the localized name and
 * description of the chosen one, and writes the choice into GameLogic.Instance.StartingDifficulty.
 * Setup runs from Start and wires the toggles and buttons. The toggle handler and the
 * language-change handler both read the active toggle's sibling index and use it to pick keys from
 * the two key lists. The start button spawns and pushes a NewGameViewScreen, and the Show
 * coroutine re-enables that button after ShowableElementsHideTime.
 */
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Gameplay;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views
{
    public class DifficultyChoiceScreen : InterfaceScreen
    {
        public GameObject NewGameViewScreenPrefab;
        public float ShowableElementsHideTime = 0.5f;

        [Header("Back")] public Text BackText;
        public Button BackButton;
        public string BackKey;

        [Header("Choose Difficulty")] public Text StartGameText;
        public Button StartNewGameButton;
        public string StartGameKey;

        [Header("Difficulty")] public Text DifficultyName;

        public Text DifficultyDescription;

        public ToggleGroup DifficultyToggleGroup;
        /// <summary>
        /// Toggles are wired in list order, but a selection is read back by sibling index, so their
        /// order under their parent must match the order of DifficultyNameKeys and
        /// DifficultyDescriptionKeys.
        /// </summary>
        public List<Toggle> DifficultyToggles = new List<Toggle>();
        /// <summary>
        /// The toggle handler overwrites this whenever a toggle turns on, and its value is cast
        /// straight to GameplayDifficulty, so index 2 becomes the enum member whose value is 2.
        /// </summary>
        public int StartingDifficultyIndex;

        public List<string> DifficultyNameKeys = new List<string>
        {
            "menu.newgame.difficulty_name.0",
            "menu.newgame.difficulty_name.1",
            "menu.newgame.difficulty_name.2"
        };
        
        public List<string> DifficultyDescriptionKeys = new List<string>
        {
            "menu.newgame.difficulty_description.0",
            "menu.newgame.difficulty_description.1",
            "menu.newgame.difficulty_description.2"
        };

        public override void Start()
        {
            Setup();
        }

        public void Setup()
        {
            // set up texts from localization
            BackText.text = Locale.Get(BackKey);
            StartGameText.text = Locale.Get(StartGameKey);

            // set up toggles and events
            for (int i = 0; i < DifficultyToggles.Count; i++)
            {
                DifficultyToggles[i].onValueChanged.AddListener(OnDifficultyToggleValueChanged);
                DifficultyToggleGroup.RegisterToggle(DifficultyToggles[i]);
                DifficultyToggles[i].group = DifficultyToggleGroup;
                // Every toggle is forced off first, so the line below that turns on the first
                // toggle always changes its value and makes it the selection on open.
                DifficultyToggles[i].isOn = false;
            }

            // Turning the first toggle on fires OnDifficultyToggleValueChanged, which fills the
            // name and description texts and sets StartingDifficultyIndex before the player
            // touches anything.
            DifficultyToggles[0].isOn = true;
            DifficultyToggleGroup.NotifyToggleOn(DifficultyToggles[0]);

            // events
            StartNewGameButton.onClick.AddListener(() =>
            {
                // Disabled at once so repeated clicks cannot push several new-game screens; Show
                // turns it back on.
                StartNewGameButton.interactable = false;
                NewGameView();
            });
            BackButton.onClick.AddListener(Interface.Instance.Pop);
        }

        /// <summary>
        /// Runs for toggles turning both on and off. The texts and the index change only when value
        /// is true, but the stored difficulty is rewritten on every call. Reading activeToggles[0]
        /// needs at least one toggle in the group to be on.
        /// </summary>
        public void OnDifficultyToggleValueChanged(bool value)
        {
            var activeToggles = new List<Toggle>(DifficultyToggleGroup.ActiveToggles());
            int index = activeToggles[0].transform.GetSiblingIndex();
            if (value)
            {
                DifficultyName.text = Locale.Get(DifficultyNameKeys[index]);
                DifficultyDescription.text = Locale.Get(DifficultyDescriptionKeys[index]);
                StartingDifficultyIndex = index;
            }

            // Example: choosing the toggle at sibling index 1 sets StartingDifficultyIndex to 1
            // and StartingDifficulty to (GameplayDifficulty)1.
            GameLogic.Instance.StartingDifficulty = (GameplayDifficulty) StartingDifficultyIndex;
        }

        /// <summary>
        /// Re-reads every localized text, including the name and description of the difficulty
        /// whose toggle is active now.
        /// </summary>
        private void OnLanguageChanged(LanguageData data)
        {
            // set up texts from localization
            BackText.text = Locale.Get(BackKey);
            StartGameText.text = Locale.Get(StartGameKey);

            var activeToggles = new List<Toggle>(DifficultyToggleGroup.ActiveToggles());
            int index = activeToggles[0].transform.GetSiblingIndex();
            DifficultyName.text = Locale.Get(DifficultyNameKeys[index]);
            DifficultyDescription.text = Locale.Get(DifficultyDescriptionKeys[index]);
        }
        /// <summary>
        /// Subscribed only while enabled and removed in OnDisable, so a disabled screen ignores
        /// language changes.
        /// </summary>
        private void OnEnable()
        {
            Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
        }
        private void OnDisable()
        {
            Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
        }

        public NewGameViewScreen NewGameView()
        {
            var newGameObject = Instantiate(NewGameViewScreenPrefab);
            // Copying the prefab name drops the "(Clone)" suffix Unity adds to instantiated
            // objects.
            newGameObject.name = NewGameViewScreenPrefab.name;
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            newGameObject.transform.SetParent(Interface.Instance.transform, false);
            var newGameViewScreen = newGameObject.GetComponent<NewGameViewScreen>();
            Interface.Instance.Push(newGameViewScreen);
            return newGameViewScreen;
        }

        #region Interface Item Methods

        public override IEnumerator Show()
        {
            ShowElementsTimed();
            OnShow.Invoke(this);
            // Waits before re-enabling the start button, so the button stays off while the
            // elements animate in.
            yield return new WaitForSeconds(ShowableElementsHideTime);
            StartNewGameButton.interactable = true;
        }

        public override IEnumerator Hide()
        {
            HideElementsTimed();
            OnHide.Invoke(this);
            yield break;
        }

        /// <summary>
        /// OnClose fires only after ShowableElementsHideTime, which gives the timed hide time to
        /// play, whereas Hide raises OnHide at once.
        /// </summary>
        public override IEnumerator Close()
        {
            HideElementsTimed();
            yield return new WaitForSeconds(ShowableElementsHideTime);
            OnClose.Invoke(this);
        }

        #endregion
    }
}
