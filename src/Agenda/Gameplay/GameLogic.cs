using System.Collections;
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Saving;
using Agenda.Sound;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.Tutorial;
using UnityEngine;

namespace Agenda.Gameplay
{
    /// <summary>
    /// Scene-persistent game flow. It keeps the new-game choices and the slot to load, loads the
    /// menu and gameplay scenes, and sets a loaded gameplay scene up: the save or a new game, the
    /// difficulty, the tutorial and the time.
    /// </summary>
    public class GameLogic : MonoBehaviour
    {
        public static GameLogic Instance;

        /// <summary>
        /// PlayerPrefs key of the tutorial flag (1 shows the tutorial, 0 does not).
        /// </summary>
        public const string PPShowTutorial = "PPShowTutorial";

        public AspectType StartingAspect { get; set; }
        public GameplayDifficulty StartingDifficulty { get; set; }

        /// <summary>
        /// IDs of the finished tutorial sequences: emptied for a new game, filled by a loaded save,
        /// and handed to the tutorial when the gameplay scene starts.
        /// </summary>
        public List<int> CompletedTutorialPoints { get; set; }

        /// <summary>
        /// Kept in PlayerPrefs, so the choice lasts between runs. Defaults to true.
        /// </summary>
        public bool IsShowingTutorial
        {
            get { return PlayerPrefs.GetInt(PPShowTutorial, 1) == 1; }
            set { PlayerPrefs.SetInt(PPShowTutorial, value ? 1 : 0); }
        }

        public bool IsGameScene { get { return Application.loadedLevel == (int)ELevels.Gameplay; } }

        private bool _isLoadingFromFile;
        private int _saveIndex = -1;

        void Awake()
        {
            // The first instance wins and later duplicates destroy their own object.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            CompletedTutorialPoints = new List<int>();
            DontDestroyOnLoad(gameObject);
        }

        public void SetTutorialFlag(bool isShowing)
        {
            IsShowingTutorial = isShowing;
            if (IsGameScene && Tutorial.Instance != null)
            {
                Tutorial.Instance.UpdateVisibility(isShowing);
            }
        }

        /// <summary>
        /// Remembers whether the scene starts from the save in saveIndex or as a new game, then
        /// fades out and loads the gameplay scene. The setup runs once the scene has loaded.
        /// </summary>
        public void LoadGameplayScene(bool isLoadingFromFile, int saveIndex = -1)
        {
            _isLoadingFromFile = isLoadingFromFile;
            _saveIndex = saveIndex;
            if (!isLoadingFromFile)
            {
                CompletedTutorialPoints = new List<int>();
            }
            FadeOut(true);
            Application.LoadLevel((int)ELevels.Gameplay);
        }

        public void LoadMainMenu()
        {
            FadeOut(false);
            Application.LoadLevel((int)ELevels.Mainmenu);
        }

        /// <summary>
        /// Fades the screen and the mixer snapshot out of the current scene, where they exist.
        /// FindObjectOfType is used because SoundManager.Instance would create a sound manager.
        /// </summary>
        private void FadeOut(bool toGame)
        {
            float duration = 1f;
            if (FadeManager.Instance != null)
            {
                duration = FadeManager.Instance.FadeOutDuration;
                FadeManager.Instance.FadeOut();
            }
            else if (ScreenBlock.Instance != null)
            {
                ScreenBlock.Instance.BlockScreen(true);
            }

            SoundManager soundManager = FindObjectOfType<SoundManager>();
            if (soundManager != null && soundManager.AudioMixer != null)
            {
                if (toGame)
                {
                    soundManager.FadeMenuToGame(duration);
                }
                else
                {
                    soundManager.FadeGameToMenu(duration);
                }
            }
        }

        void OnLevelWasLoaded(int level)
        {
            if (level == (int)ELevels.Gameplay && Instance == this)
            {
                StartCoroutine(SetupGameplayScene());
            }
        }

        /// <summary>
        /// Waits one frame, so every object of the scene has run Start (the upgrade manager lists
        /// its upgrades there and Simulation resets the upgrade factors). The save is loaded
        /// before the difficulty setup, which needs the restored difficulty and reached points.
        /// </summary>
        private IEnumerator SetupGameplayScene()
        {
            yield return null;

            if (_isLoadingFromFile)
            {
                SaveData.CreateFromSerializedXML(SaveManager.Instance.Load(_saveIndex)).Load();
            }
            else
            {
                SetupNewGame();
            }

            DifficultySetupInvoker.Instance.SetupDifficulty(!_isLoadingFromFile);

            Tutorial.Instance.GameplayCompletedStepSequences = new List<int>(CompletedTutorialPoints);
            if (IsShowingTutorial || Tutorial.Instance.OverrideStart)
            {
                Tutorial.Instance.PresetInitialize(!_isLoadingFromFile);
            }

            // The player's speed, or that of the screen on top (the intro box keeps the pause).
            TimeManager.Instance.SetSafePlayerChoice();
        }

        /// <summary>
        /// The agency takes the chosen focus, and the first region with that profile becomes the
        /// starting region with an open branch.
        /// </summary>
        private void SetupNewGame()
        {
            Agency.Agency.Instance.Profile = StartingAspect;
            Region startingRegion = WorldMap.Instance.Regions.Find(r => r.Profiles.Contains(StartingAspect));
            if (startingRegion != null)
            {
                Agency.Agency.Instance.CustomStartingRegion = startingRegion.Name;
                startingRegion.OpenBranch();
            }

            Interface.Instance.IntroBox();
            if (SoundBridge.Instance != null)
            {
                SoundBridge.Instance.PlayWelcome();
            }
        }
    }
}
