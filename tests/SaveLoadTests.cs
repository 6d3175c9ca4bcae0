/*
 * Drives the game through scripted clicks to check that saving to a slot and loading it back
 * restores the running game. Snapshot serializes the current game through SaveData and strips its
 * timestamp, so two snapshots taken at different moments can compare equal. PlayAWhile puts a
 * paused game into a known state. The theory saves that state, then loads it either in game after
 * days have passed or from the main menu after browsing the new-game difficulties. It then
 * compares snapshots, operation timers, difficulty limits, time scale and music, and lets days run
 * on. The second test saves and loads a finished operation, then resolves it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Agenda.Agency.Upgrades;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Saving;
using Agenda.Sound;
using Agenda.Timing;
using Agenda.Views;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>The in-game settings, saving to a slot and loading it back, from the main menu or in game.</summary>
    public class SaveLoadTests : GameTest
    {
        /// <summary>The running game as a save holds it, without the moment of saving.</summary>
        static string Snapshot()
        {
            // Without Singleline, .* stops at a line end, so the match runs from the opening tag
            // to the last closing tag on that line; with one timestamp element, the result is the
            // XML minus that element.
            return Regex.Replace(SaveData.Create().GetSerializedXML(), "<FileTimestamp>.*</FileTimestamp>", "");
        }

        /// <summary>
        /// A game in progress, paused: Eastern Europe an ally (with its tag and modifiers), an upgrade bought,
        /// a bribe with the generous amount in its execution there, some exposure.
        /// </summary>
        static Operation PlayAWhile()
        {
            // Military influence 0.5 and Politics power 0.5 here, plus military power 0.3 here and
            // in two other regions, are the values the IsAlly assertion after four days depends
            // on.
            Region east = WorldMap.Instance.GetRegion(RegionName.EasternEurope);
            east.GetAspect(AspectType.Military).Data.SetInfluence(0.5f);
            east.GetAspect(AspectType.Politics).Data.SetPower(0.5f);
            east.GetAspect(AspectType.Military).Data.SetPower(0.3f);
            WorldMap.Instance.GetRegion(RegionName.MiddleEast).GetAspect(AspectType.Military).Data.SetPower(0.3f);
            WorldMap.Instance.GetRegion(RegionName.Russia).GetAspect(AspectType.Military).Data.SetPower(0.3f);
            AgencyUpgradeManager upgrades = AgencyUpgradeManager.Instance;
            // Single throws unless exactly one upgrade has the identifier "training"; after
            // loading, that upgrade is expected to be at level 1.
            upgrades.IncreaseLevel(upgrades.Upgrades.Single(u => u.Identifier == "training"), false);
            WorldMap.Instance.SelectedRegion = east;
            // The lambda picks index 1, the second choice, of the bribe's first parameter; the
            // loaded operation is checked for the same index.
            Operation bribe = RunOperation("BribeOfficials", east, o => o.Parameters[0].SelectedIndex = 1);
            Agency.Agency.Instance.Exposure = 0.2f;
            // Four days take the bribe out of planning into execution and make the region an ally,
            // which the asserts require before anything is saved.
            Days(4);
            Assert.Equal(OperationState.Execution, bribe.State);
            Assert.True(east.IsAlly);
            Assert.NotEmpty(east.Tags);
            return bribe;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Save_ThenLoad_RestoresTheGameBeforeTheSetup_AndDaysRunOn(bool cloudLoadedInGame)
        {
            // The variable is set only in the cloud case and cleared with null otherwise; with it
            // set, the save list holds eight entries instead of five and a cloud slot is written.
            Environment.SetEnvironmentVariable("STEAM_STANDIN", cloudLoadedInGame ? "english" : null);
            StartPausedGame(GameplayDifficulty.Hard, AspectType.Military);
            Operation bribe = PlayAWhile();

            Play("click SettingsButton\nwait 1");
            Assert.IsType<InGameSettingsScreen>(Interface.Instance.CurrentScreen);
            // Loading is disabled while no save exists, so finding it enabled later in the menu
            // branch shows the save was written.
            Assert.False(Interactable("LoadGameButton"));
            Play("click SaveGameButton\nwait 1");
            Assert.Equal(cloudLoadedInGame ? 8 : 5, CommandPlayer.Find("Saves").transform.childCount);
            Play("click " + (cloudLoadedInGame ? "Empty Cloud Save Slot #1" : "Empty Save Slot #1") + "\nwait 1");
            Assert.True(Interface.Instance.IsStackEmpty);
            // GetCloudIndex(0) maps the first cloud slot to the index IsSaveEmpty takes; the first
            // local slot is index 0.
            Assert.False(SaveManager.Instance.IsSaveEmpty(cloudLoadedInGame ? SaveManager.GetCloudIndex(0) : 0));
            // The snapshot, the bribe's days in its state, the date and the modifier count are
            // captured right after saving, as references for the loaded game.
            string saved = Snapshot();
            int stateDays = bribe.CurrentStateDuration;
            DateTime date = TimeManager.Instance.Date;
            int modifiers = bribe.Region.AspectModifiers.Count;
            Assert.NotEqual(0, modifiers);

            if (cloudLoadedInGame)
            {
                // Days go by, then the save is loaded in game.
                Play("click TimeFastButton\nwait 3\nclick SettingsButton\nwait 1\nclick LoadGameButton\nwait 1");
                // The log line shows the save went to a cloud file before the in-game load.
                Assert.Contains("[store] cloud file written: save_cloud_0.xml", Log.ToString());
            }
            else
            {
                Play("click SettingsButton\nwait 1");
                Assert.True(Interactable("LoadGameButton"));
                Play("click BackToMenuButton\nwait 3");
                // The menu plays music; after loading into gameplay it is expected to be stopped.
                Assert.True(SoundManager.Instance.AudioSourceMusic.isPlaying);
                // A look at the new game's difficulties first: the save brings its own back.
                Play("click NewGameButton\nwait 1\nclick DifficultyToggle_0\nclick DifficultyChoiceScreen/Panel/BackButton\nwait 1");
                // Toggle 0 sets the starting difficulty to Easy, so reading Hard after the load
                // can only come from the save.
                Assert.Equal(GameplayDifficulty.Easy, GameLogic.Instance.StartingDifficulty);
                Play("click LoadGameButton\nwait 1");
            }
            Assert.IsType<InGameLoadScreen>(Interface.Instance.CurrentScreen);
            // The snapshot must match the saved one exactly, so the checks run after only 0.2
            // seconds of play.
            Play("click LoadButton(Clone)\nwait 0.2");

            Assert.Equal((int)ELevels.Gameplay, Application.loadedLevel);
            Assert.Equal(GameplayDifficulty.Hard, GameLogic.Instance.StartingDifficulty);
            // The agency's limit must equal the current difficulty data's value, so the difficulty
            // setup is applied again to the loaded game.
            Assert.Equal(DifficultySetupInvoker.Instance.CurrentDifficultyData.MaximumActiveOperationsPerRegion, Agency.Agency.Instance.MaximumActiveOperationsPerRegion);
            Assert.Equal(saved, Snapshot());
            Assert.Equal(stateDays, OperationManager.Instance.Operations.Single().CurrentStateDuration);
            Assert.Equal(TimeScale.Normal, TimeManager.Instance.TimeScale);
            Assert.False(SoundManager.Instance.AudioSourceMusic.isPlaying);

            Play("wait 3");
            Region east = WorldMap.Instance.GetRegion(RegionName.EasternEurope);
            // Three seconds at normal speed move the date three to four days past the saved date;
            // in the cloud case, the days played before loading are undone by the load.
            Assert.InRange((TimeManager.Instance.Date - date).TotalDays, 3, 4);
            Assert.True(east.IsAlly);
            Assert.Equal(modifiers, east.AspectModifiers.Count);
            Operation running = OperationManager.Instance.Operations.Single();
            Assert.Equal(1, running.Parameters[0].SelectedIndex);
            // Not planning shows the operation's state came from the save rather than restarting.
            Assert.NotEqual(OperationState.Planning, running.State);
            Assert.Equal(1, AgencyUpgradeManager.Instance.Upgrades.Single(u => u.Identifier == "training").CurrentLevel);
        }

        [Fact]
        public void Save_ThenLoad_AFinishedOperationWithAMergedOutcome_Resolves()
        {
            StartPausedGame(GameplayDifficulty.Normal, AspectType.Military);
            // With the override on and success set to false, the bribe's outcome is fixed as a
            // failure before it runs.
            OperationManager.Instance.IsOverridingOperationsSuccess = true;
            OperationManager.Instance.ShouldOperationsSucceed = false;
            Operation bribe = RunOperation("BribeOfficials", WorldMap.Instance.GetRegion(RegionName.EasternEurope), o => o.Parameters[0].SelectedIndex = 1);
            // Ten days take the bribe to Finished, so the save holds an operation waiting to be
            // resolved.
            Days(10);
            Assert.Equal(OperationState.Finished, bribe.State);
            Play("click SettingsButton\nwait 1\nclick SaveGameButton\nwait 1\nclick Empty Save Slot #1\nwait 1");
            Play("click SettingsButton\nwait 1\nclick LoadGameButton\nwait 1\nclick LoadButton(Clone)\nwait 0.2");
            // Exposure read after loading is the baseline; resolving must empty the operation list
            // and raise exposure above it.
            float exposure = Agency.Agency.Instance.Exposure;

            Play("click ResolveAllButton\nwait 0.5");
            Assert.Empty(OperationManager.Instance.Operations);
            Assert.True(Agency.Agency.Instance.Exposure > exposure);
        }
    }
}
