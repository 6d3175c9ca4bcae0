using System;
using System.IO;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Scenes;
using Agenda.Views;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agenda.Tests
{
    /// <summary>
    /// Each test starts from a reset world with a fresh data folder and no store client, the scenes
    /// registered as the player registers them, the game's log captured, and the same random numbers
    /// on every run.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;
        protected readonly StringWriter Log = new StringWriter();

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "agenda-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("AGENDA_DATA", DataPath);
            Environment.SetEnvironmentVariable("STEAM_STANDIN", null);
            Engine.Reset();
            UnityEngine.Random.InitState(1);
            Engine.Out = Log;
            SceneList.Register();
        }

        /// <summary>Loads scene 0, as the player does.</summary>
        protected void Boot()
        {
            SceneManager.LoadScene(0);
            Engine.Step();
        }

        /// <summary>A new run of the game on the same data folder: the world is reset, the log kept.</summary>
        protected void Restart()
        {
            Engine.Reset();
            UnityEngine.Random.InitState(1);
            Engine.Out = Log;
            SceneList.Register();
        }

        /// <summary>
        /// Boots and waits out the splash screens until the main menu is shown; on a first run the
        /// language screen comes first and English is chosen there.
        /// </summary>
        protected void BootToMainMenu()
        {
            Boot();
            Play("wait 11");
            if (Interface.Instance.CurrentScreen is LanguageOptionsScreen)
            {
                Play("click english");
            }
            Play("wait 2");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
        }

        /// <summary>
        /// From the main menu, starts a new game as a player does (difficulty, focus, gameplay tips),
        /// waits for the gameplay scene and its intro box; with closeIntro the box is closed and the
        /// date runs at the normal speed.
        /// </summary>
        protected void StartNewGame(GameplayDifficulty difficulty, AspectType aspect, bool tips = false, bool closeIntro = true)
        {
            Play("click NewGameButton\nwait 1\nclick DifficultyToggle_" + (int)difficulty + "\nclick NextButton\nwait 1\nclick AspectToggle_" + (int)aspect);
            if (CommandPlayer.Find("TutorialToggle").GetComponent<Toggle>().isOn != tips)
            {
                Play("click TutorialToggle");
            }
            Play("click StartGameButton\nwait 3");
            if (closeIntro)
            {
                Play("click IntroBox/Panel/OkButton\nwait 1");
            }
        }

        /// <summary>Plays the player's commands, one per line.</summary>
        protected void Play(string commands)
        {
            foreach (string line in commands.Split('\n'))
            {
                CommandPlayer.Execute(line.Trim());
            }
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.Out = Console.Out;
            Environment.SetEnvironmentVariable("AGENDA_DATA", null);
            Environment.SetEnvironmentVariable("STEAM_STANDIN", null);
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
