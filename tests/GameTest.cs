using System;
using System.IO;
using System.Linq;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Scenes;
using Agenda.Timing;
using Agenda.Views;
using Agenda.WorldActivity;
using UnityEngine;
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
            Restart();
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

        /// <summary>Boots to the main menu, starts a new game without tips and pauses it.</summary>
        protected void StartPausedGame(GameplayDifficulty difficulty, AspectType aspect)
        {
            BootToMainMenu();
            StartNewGame(difficulty, aspect);
            Play("click TimePausedButton");
        }

        /// <summary>
        /// From the main menu, starts a new game as a player does (difficulty, focus, gameplay tips),
        /// waits for the gameplay scene and its intro box; with closeIntro the box is closed and the
        /// date runs at the normal speed.
        /// </summary>
        protected void StartNewGame(GameplayDifficulty difficulty, AspectType aspect, bool tips = false, bool closeIntro = true)
        {
            Play("click NewGameButton\nwait 1\nclick DifficultyToggle_" + (int)difficulty + "\nclick NextButton\nwait 1\nclick AspectToggle_" + (int)aspect);
            if (Find<Toggle>("TutorialToggle").isOn != tips)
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

        /// <summary>The component T of the object the player would click by that name or path.</summary>
        protected static T Find<T>(string name) where T : Component
        {
            return CommandPlayer.Find(name).GetComponent<T>();
        }

        /// <summary>The label of that button or toggle.</summary>
        protected static string Label(string name)
        {
            return CommandPlayer.Find(name).GetComponentInChildren<Text>().text;
        }

        /// <summary>Whether that button can be clicked.</summary>
        protected static bool Interactable(string name)
        {
            return Find<Button>(name).interactable;
        }

        /// <summary>Adds whole days to the date, each with its day and month ticks.</summary>
        protected static void Days(int days)
        {
            TimeManager.Instance.AddDays(days);
        }

        /// <summary>The operation template of that name (OperationManager.OperationTemplates).</summary>
        protected static Operation Template(string name)
        {
            return OperationManager.Instance.OperationTemplates.Single(t => t.name == name);
        }

        /// <summary>Runs a copy of the template in the region, with its map marker, as the region view's start button does.</summary>
        protected static Operation RunOperation(string template, Region region, Action<Operation> setup = null)
        {
            Operation operation = OperationManager.Instance.SpawnOperation(Template(template));
            operation.Region = region;
            setup?.Invoke(operation);
            WorldActivityDisplayManager.Instance.CreateActivityDisplay(operation);
            operation.RunOperation();
            return operation;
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
