/*
 * Drives the main menu: wires its four buttons, then, once a language is known, pushes itself onto
 * the Interface stack after MainMenuDelay seconds. If the player has no language preference yet,
 * the language options screen opens first, and the menu is pushed when that screen is popped. The
 * new-game button either opens the difficulty screen or skips straight to the new-game screen,
 * depending on ShouldSkipDifficulty. Each Show re-checks whether a save exists before enabling the
 * load button.
 */
using System.Collections;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views
{
    public class MainMenuViewScreen : InterfaceScreen
    {
        /// <summary>
        /// When true, the new-game button goes straight to NewGameViewScreen instead of
        /// DifficultyChoiceScreen.
        /// </summary>
        public bool ShouldSkipDifficulty;

        [Header("Buttons")] public Button NewGameButton;

        public Button LoadGameButton;
        public Button OptionsButton;
        public Button QuitGameButton;

        public float MainMenuDelay = 1f;

        public ShowableElementScale Scaling;

        public GameObject NewGameViewScreenPrefab;
        public GameObject DifficultyViewScreenPrefab;
        public GameObject LoadingIconPrefab;
        private Transform _myTransform;

        public override void Start()
        {
            // buttons
            NewGameButton.onClick.AddListener(() => { NewGameSetup(); });
            LoadGameButton.onClick.AddListener(() => { Interface.Instance.InGameLoadScreen(); });
            OptionsButton.onClick.AddListener(() => { Interface.Instance.OptionsScreen(); });
            QuitGameButton.onClick.AddListener(
                () =>
                {
                    Application.Quit();
                });

            _myTransform = transform;
            // Elements start hidden so that the delayed push and Show can animate them in.
            HideElementsInstant();
            if (Locale.Instance.HasLanguagePreference())
            {
                PushMainMenu();
            }
            else
            {
                HideElementsInstant();
                Interface.Instance.LanguageOptionsScreen();
                // The listener catches the next pop on the Interface, which ends the language
                // screen.
                Interface.Instance.OnPop.AddListener(OnPopLanguages);
            }
        }
        private void OnPopLanguages(InterfaceScreen screen)
        { 
            // Removed on the first call, so later pops, such as leaving the options screen, do not
            // push the main menu again.
            Interface.Instance.OnPop.RemoveListener(OnPopLanguages);
            PushMainMenu();
        }
        private void PushMainMenu()
        {
            // Invoke looks up PushMainMenuTimed by name, so renaming that method breaks the
            // delayed push without any compile error.
            Invoke("PushMainMenuTimed", MainMenuDelay);
        }
        private void PushMainMenuTimed()
        {
            Interface.Instance.Push(this);
        }

        /// <summary>
        /// Sets the active state of every direct child; deeper descendants follow their parent in
        /// the hierarchy.
        /// </summary>
        private void SetActiveToChildren(bool active)
        {
            for (int i = 0; i < _myTransform.childCount; i++)
            {
                _myTransform.GetChild(i).gameObject.SetActive(active);
            }
        }

        public NewGameViewScreen NewGameView()
        {
            var newGameObject = Instantiate(NewGameViewScreenPrefab);
            newGameObject.name = NewGameViewScreenPrefab.name;
            newGameObject.transform.SetParent(Interface.Instance.transform, false);
            var newGameViewScreen = newGameObject.GetComponent<NewGameViewScreen>();
            Interface.Instance.Push(newGameViewScreen);
            return newGameViewScreen;
        }

        /// <summary>
        /// Same spawn-and-push steps as NewGameView, but for the difficulty prefab; the returned
        /// screen is already on the Interface stack.
        /// </summary>
        public DifficultyChoiceScreen NewDifficultyView()
        {
            var newGameObject = Instantiate(DifficultyViewScreenPrefab);
            newGameObject.name = DifficultyViewScreenPrefab.name;
            newGameObject.transform.SetParent(Interface.Instance.transform, false);
            var difficultyChoiceScreen = newGameObject.GetComponent<DifficultyChoiceScreen>();
            Interface.Instance.Push(difficultyChoiceScreen);
            return difficultyChoiceScreen;
        }

        private void NewGameSetup()
        {
            if (ShouldSkipDifficulty)
            {
                NewGameView();
            }
            else
            {
                NewDifficultyView();
            }
        }
        
        #region Interface Item Methods

        public override IEnumerator Show()
        {
            // Checked on every Show, so the load button reflects a save made since the menu was
            // last shown.
            LoadGameButton.interactable = Saving.SaveManager.IsThereCurrentSave();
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

        #endregion
    }
}
