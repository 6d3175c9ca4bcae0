using System;
using System.IO;
using Agenda.Scenes;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agenda.Tests
{
    /// <summary>
    /// Each test starts from a reset world with a fresh data folder and no store client, the scenes
    /// registered as the player registers them, and the game's log captured.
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
            Engine.Out = Log;
            SceneList.Register();
        }

        /// <summary>Loads scene 0, as the player does.</summary>
        protected void Boot()
        {
            SceneManager.LoadScene(0);
            Engine.Step();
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
