/*
 * Boots the game from scratch and drives its start through scripted input: the splash, the
 * first-run language choice, the main menu, the options and the new-game screens. Helpers
 * inherited from GameTest, such as Boot, BootToMainMenu, Restart, Play and StartNewGame, move the
 * game between these points. Calling Restart and then Boot again checks that choices made in one
 * run persist into the next. The checks read screen types, button labels, interactability and
 * singleton values directly.
 */
using System.IO;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Scenes;
using Agenda.Sound;
using Agenda.Timing;
using Agenda.Views;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>The start: boot, first-run language, options, a new game, quit.</summary>
    public class StartTests : GameTest
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Boot_ReachesMainMenu_LoadOnlyWithSave_QuitEnds(bool withSave)
        {
            // A stored language preference skips the first-run language screen, so the main menu
            // is reached on the timed waits below.
            PlayerPrefs.SetString("PPKey_Language", "language.english");
            if (withSave)
            {
                // An empty file in the data folder is enough here; only its presence is needed for
                // the load button to be enabled.
                File.WriteAllText(Path.Combine(DataPath, "save_0.xml"), "");
            }
            Boot();
            // Five seconds in, the splash is still loaded; after eight more, thirteen in all, the
            // main menu is up.
            Play("wait 5");
            Assert.Equal("splash", Application.loadedLevelName);
            Assert.Contains("\"presents\"", CommandPlayer.DescribeScreen());
            Play("wait 8");

            Assert.Equal((int)ELevels.Mainmenu, Application.loadedLevel);
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal(withSave, Interactable("LoadGameButton"));
            Assert.NotNull(GameLogic.Instance);
            // Exactly one Locale object must exist after the move from the splash to the menu.
            Assert.Single(Object.FindObjectsOfType<Locale>());
            // Execute is expected to return false for this click, while Engine.QuitRequested
            // records that quitting was asked for.
            Assert.False(CommandPlayer.Execute("click QuitGameButton"));
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void FirstRun_LanguageScreenFirst_ChoiceSticks()
        {
            Boot();
            // With no stored preference, the language screen follows the splash and
            // HasLanguagePreference is still false.
            Play("wait 11");
            Assert.IsType<LanguageOptionsScreen>(Interface.Instance.CurrentScreen);
            Assert.False(Locale.Instance.HasLanguagePreference());

            Play("click german\nwait 2");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal("Neues Spiel", Label("NewGameButton"));

            // After Restart and a fresh Boot, the menu comes up straight after the splash with
            // German, so the choice persisted.
            Restart();
            Boot();
            Play("wait 13");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal("german", Locale.Instance.GetCurrentLanguage().LanguageFolderName);
            Assert.Equal("Neues Spiel", Label("NewGameButton"));
        }

        [Fact]
        public void Locale_FoundByAnotherScriptBeforeItWakes_StillLoadsItsPhrases()
        {
            // The splash scene is replaced by one that only adds a Locale and reads
            // Locale.Instance at once, before the component's own startup can have run.
            BuildSettings.Clear();
            BuildSettings.AddScene("splash", () =>
            {
                SceneKit.Add<Locale>("Locale");
                Assert.NotNull(Locale.Instance);
            });
            Boot();
            // The phrase lookup must still work once boot has finished, so phrases were loaded
            // despite the early access.
            Assert.Equal("Secret Agency", Locale.Get("menu.title"));
        }

        [Fact]
        public void Cursor_HiddenInTheSplash_ShownInTheMenu()
        {
            Boot();
            // Right after Boot the splash is showing and the cursor is hidden.
            Assert.False(Cursor.visible);
            Play("wait 11");
            Assert.Equal((int)ELevels.Mainmenu, Application.loadedLevel);
            Assert.True(Cursor.visible);
        }

        [Fact]
        public void LanguageCheat_ZeroNextNineBack_EightShowsTheLanguage()
        {
            BootToMainMenu();
            Text label = Find<Text>("LanguageText");
            // Key 8 toggles the language label: it is enabled here and disabled by the second
            // press at the end.
            Play("key Alpha8");
            Assert.True(label.enabled);
            // Key 0 switches to German, and the enabled label shows the current language's key;
            // key 9 then switches back to English.
            Play("key Alpha0");
            Assert.Equal("Neues Spiel", Label("NewGameButton"));
            Assert.Equal(Locale.Instance.GetCurrentLanguage().Key, label.text);
            Play("key Alpha9");
            Assert.Equal("english", Locale.Instance.GetCurrentLanguage().LanguageFolderName);
            Play("key Alpha8");
            Assert.False(label.enabled);
        }

        [Fact]
        public void Options_LanguageVolumeAndTips_NewRunKeepsThem()
        {
            BootToMainMenu();
            Play("click OptionsButton\nwait 1");
            Assert.IsType<OptionsScreen>(Interface.Instance.CurrentScreen);

            // French, music 0.2, effects 0.7 and the tips toggle take effect before the screen is
            // left: labels change at once and the music source's volume follows.
            Play("click Français\nslider MusicSlider 0.2\nslider EffectsSlider 0.7\nclick GameplayTipsToggle");
            Assert.Equal("Retour", Label("OptionsScreen/Panel/BackButton"));
            Assert.Equal("Nouvelle partie", Label("NewGameButton"));
            // The third argument is the precision, three decimal places.
            Assert.Equal(0.2f, SoundManager.Instance.MusicVolume, 3);
            Assert.Equal(0.2f, SoundManager.Instance.AudioSourceMusic.volume, 3);
            Assert.Equal(0.7f, SoundManager.Instance.EffectsVolume, 3);
            Assert.False(GameLogic.Instance.IsShowingTutorial);

            Play("click OptionsScreen/Panel/BackButton\nwait 1");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
            // The game is quit through the script before Restart, and the settings are expected
            // back after the next boot.
            Play("quit");

            Restart();
            BootToMainMenu();
            Assert.Equal(0.2f, SoundManager.Instance.MusicVolume, 3);
            Assert.Equal(0.7f, SoundManager.Instance.EffectsVolume, 3);
            Assert.Equal("Nouvelle partie", Label("NewGameButton"));
            Play("click OptionsButton\nwait 1");
            // The tips turned off in the options also leave the tutorial toggle off on the
            // new-game screen.
            Assert.False(Find<Toggle>("GameplayTipsToggle").isOn);
            Play("click OptionsScreen/Panel/BackButton\nwait 1\nclick NewGameButton\nwait 1\nclick NextButton\nwait 1");
            Assert.False(Find<Toggle>("TutorialToggle").isOn);
        }

        [Fact]
        public void NewGame_BackReturnsToTheScreenBefore()
        {
            BootToMainMenu();
            // DifficultyToggle_1 selects Normal, and the difficulty name label follows the
            // selection.
            Play("click NewGameButton\nwait 1\nclick DifficultyToggle_1");
            Assert.Equal(GameplayDifficulty.Normal, GameLogic.Instance.StartingDifficulty);
            Assert.Equal("Normal", Find<Text>("DifficultyName").text);
            Play("click NextButton\nwait 1");
            Assert.IsType<NewGameViewScreen>(Interface.Instance.CurrentScreen);

            // Back buttons are addressed by path because several screens have one named
            // BackButton.
            Play("click NewGameViewScreen/Panel/BackButton\nwait 1");
            Assert.IsType<DifficultyChoiceScreen>(Interface.Instance.CurrentScreen);
            Play("click DifficultyChoiceScreen/Panel/BackButton\nwait 1");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
        }

        [Fact]
        public void NewGame_StartsWithDifficultyFocusAndBranch()
        {
            BootToMainMenu();
            // With closeIntro false the intro box stays open, so the checks below run while time
            // is still paused.
            StartNewGame(GameplayDifficulty.Hard, AspectType.Science, closeIntro: false);

            Assert.Equal((int)ELevels.Gameplay, Application.loadedLevel);
            Assert.Equal("IntroBox", Interface.Instance.CurrentScreen.name);
            // The data list is indexed by the difficulty's enum value; Same requires the current
            // data to be that very object.
            DifficultyData hard = DifficultySetupInvoker.Instance.DifficultyDataList[(int)GameplayDifficulty.Hard];
            Assert.Same(hard, DifficultySetupInvoker.Instance.CurrentDifficultyData);
            // Simulation and agency values come from the Hard data: the awareness factor, the
            // operations limit and the initial Media resource.
            Assert.Equal(hard.ExposureMediaAwarenessFactor, Simulation.Simulation.Instance.ExposureMediaAwarenessFactor);
            Assert.Equal(hard.MaximumActiveOperationsPerRegion, Agency.Agency.Instance.MaximumActiveOperationsPerRegion);
            Assert.Equal(hard.InitialResourceAmount, Agency.Agency.Instance.GetResource(AspectType.Media));
            Assert.Equal(AspectType.Science, Agency.Agency.Instance.Profile);
            // The custom starting region must list Science among its profiles and hold the branch.
            Region start = WorldMap.Instance.GetRegion(Agency.Agency.Instance.CustomStartingRegion);
            Assert.Contains(AspectType.Science, start.Profiles);
            Assert.True(start.Branch);
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);

            // Closing the intro empties the screen stack and starts time at normal speed, so the
            // date moves past the initial date.
            Play("click IntroBox/Panel/OkButton\nwait 2");
            Assert.True(Interface.Instance.IsStackEmpty);
            Assert.Equal(TimeScale.Normal, TimeManager.Instance.TimeScale);
            Assert.True(TimeManager.Instance.Date > TimeManager.Instance.InitialDate);
        }
    }
}
