/*
 * Tests the end of a game and what surrounds it. They drive a paused Economy game into a win
 * (every aspect's influence pushed past the difficulty's win limit) or a loss (full exposure),
 * then read the endgame screen's statistics, the voice line and the store lines in the captured
 * log. The STEAM_STANDIN variable is set before anything boots, because it decides whether the
 * store client runs and which language it reports. The same log also checks achievement progress,
 * how welcome subtitles are timed and the starting language.
 */
using System;
using System.IO;
using System.Linq;
using Agenda.AgencyWeapons;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>The game's end and its statistics, achievements through the store client, the store's language.</summary>
    public class EndgameTests : GameTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GameEnd_OpensTheEndgameWithTheGamesStatistics_CannotBePopped_OkLeavesForTheMenu(bool won)
        {
            // The store client runs for the win only: its checks unlock through it; without it nothing is sent.
            Environment.SetEnvironmentVariable("STEAM_STANDIN", won ? "english" : null);
            // Economy focus; what follows is what the endgame counts: one operation in the branch
            // region, one weapon, ten days.
            StartPausedGame(GameplayDifficulty.Normal, AspectType.Economy);
            Region branch = WorldMap.Instance.Regions.First(r => r.Branch);
            RunOperation("MarketManipulation", branch);
            // Weapon index 2 is activated through the manager and then confirmed with the button;
            // the endgame below lists it as Market Crash with a count of 1.
            AgencyWeaponsManager.Instance.ActivateWeapon(AgencyWeaponsManager.Instance.AgencyWeapons[2]);
            Play("click ActivateWeaponButton");
            // Ten days after the initial date is the played time the screen must show as "0 years,
            // 0 months, 10 days".
            TimeManager.Instance.SetDateTime(TimeManager.Instance.InitialDate.AddDays(10));

            if (won)
            {
                float limit = DifficultySetupInvoker.Instance.CurrentDifficultyData.InfluenceWinLimit;
                // Every aspect of every region is set 0.01 above the difficulty's influence win
                // limit, so each one exceeds it.
                WorldMap.Instance.Regions.ForEach(r => r.Aspects.ForEach(a => a.Data.SetInfluence(limit + 0.01f)));
            }
            else
            {
                // Full exposure ends the game as lost.
                Agency.Agency.Instance.Exposure = 1f;
            }
            // Three seconds of play let the game notice the end and open its screen.
            Play("wait 3");

            EndgameScreenView end = Assert.IsType<EndgameScreenView>(Interface.Instance.CurrentScreen);
            string screen = CommandPlayer.DescribeScreen();
            Assert.Contains(won ? "\"The Agenda Is Complete\"" : "\"The Agency Is Exposed\"", screen);
            Assert.Contains("\"0 years, 0 months, 10 days\"", screen);
            Assert.Equal("1", end.OperationStartedTotal.UIText.text);
            // Only the first per-aspect counter holds the one operation started; the other four
            // stay at 0.
            Assert.Equal(new[] { "1", "0", "0", "0", "0" }, end.OperationStartedPerAspect.Select(t => t.UIText.text));
            Assert.Equal("Market Crash", end.AgencyWeaponNameText[0].text);
            Assert.Equal("1", end.AgencyWeaponCountText[0].text);
            // With a single weapon used, the second weapon row stays hidden.
            Assert.False(end.AgencyWeaponNameText[1].gameObject.activeSelf);
            Assert.Equal(won ? "0%" : "100%", end.ExposureFinal.UIText.text);
            // Influence is shown as the agency's influence times 100, rounded: 0.734 would read
            // "73%".
            Assert.Equal(Mathf.Round(Agency.Agency.Instance.Influence * 100f) + "%", end.InfluenceFinal.UIText.text);
            Assert.Equal("PUPPET MASTER OF MARKETS", end.RankText.text);
            Assert.Equal(3, UnityEngine.Object.FindObjectOfType<FadeAudioSourceMultiple>().CurrentSourceIndex);

            // Pop is refused: after a second the same endgame screen is still on top.
            Interface.Instance.Pop();
            Play("wait 1");
            Assert.Same(end, Interface.Instance.CurrentScreen);
            Assert.Contains(won ? "[sound] vo_agenda_successful" : "[sound] vo_agenda_failed", Log.ToString());
            if (won)
            {
                Assert.Contains("[store] achievement unlocked: peacekeeper", Log.ToString());
                Assert.Contains("[store] achievement unlocked: tactitcian", Log.ToString());
                // The unlock is also written, one achievement per line, to achievements.txt in the
                // steam_standin folder under the test's data folder.
                Assert.Contains("peacekeeper", File.ReadAllLines(Path.Combine(DataPath, "steam_standin", "achievements.txt")));
            }
            else
            {
                // On a loss the variable is unset, so not a single store line appears.
                Assert.DoesNotContain("[store]", Log.ToString());
            }

            // OK loads the main menu level; the whole log is then checked for any exception raised
            // along the way.
            Play("click EndgameOkButton\nwait 3");
            Assert.Equal((int)ELevels.Mainmenu, Application.loadedLevel);
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        [Fact]
        public void Tactician_NotOnALostGame()
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN", "english");
            StartPausedGame(GameplayDifficulty.Normal, AspectType.Economy);
            Agency.Agency.Instance.Exposure = 1f;
            Play("wait 3");
            Assert.IsType<EndgameScreenView>(Interface.Instance.CurrentScreen);
            // Tactician is granted only for a win: with the store running but the game lost, its
            // identifier never reaches the log.
            Assert.DoesNotContain("tactitcian", Log.ToString());
        }

        [Fact]
        public void Drstrangelove_CountsEachChosenWeaponOnce_UnlocksWithTheFourth()
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN", "english");
            StartPausedGame(GameplayDifficulty.Normal, AspectType.Economy);
            AgencyWeaponsManager weapons = AgencyWeaponsManager.Instance;
            // Index 0 twice, then 2 and 3: the repeat counts once, so three distinct weapons of
            // four are reported and nothing unlocks yet.
            foreach (int chosen in new[] { 0, 0, 2, 3 })
            {
                weapons.ActivateWeapon(weapons.AgencyWeapons[chosen]);
            }
            Assert.Contains("[store] achievement progress: drstrangelove 3/4", Log.ToString());
            Assert.False(SteamStatsAndAchievements.Instance.IsAchievementUnlocked(AchievementType.drstrangelove));
            // Index 1 is the fourth distinct weapon and completes the count.
            weapons.ActivateWeapon(weapons.AgencyWeapons[1]);
            Assert.True(SteamStatsAndAchievements.Instance.IsAchievementUnlocked(AchievementType.drstrangelove));
        }

        [Fact]
        public void Subtitles_StartWithTheWelcome_ShowEachLineFromItsStartUntilItsEnd_ThenHide()
        {
            BootToMainMenu();
            // Going through the menus as a player does plays the welcome voice line and starts its
            // subtitles.
            Play("click NewGameButton\nwait 1\nclick NextButton\nwait 1\nclick StartGameButton\nwait 1");
            Subtitles subtitles = UnityEngine.Object.FindObjectOfType<Subtitles>();
            Assert.Contains("[sound] vo_welcome", Log.ToString());
            Assert.True(subtitles.TextUI.enabled);
            Assert.Contains("\"Welcome, Director.\"", CommandPlayer.DescribeScreen());
            // Two seconds in, the second welcome line has replaced the first.
            Play("wait 2");
            Assert.Equal("The world must never learn that we exist.", subtitles.TextUI.text);
            // A second and a half later the last line has ended and both the text and its
            // background are hidden.
            Play("wait 1.5");
            Assert.False(subtitles.TextUI.enabled || subtitles.TextBackgroundImage.enabled);

            // A line over within one frame is passed over, and the line after it still shows.
            subtitles.SubtitleDataList = new System.Collections.Generic.List<SubtitleData> { new SubtitleData("subtitles.welcome.0", 0f, 0.5f), new SubtitleData("subtitles.welcome.0", 0.5f, 0.51f), new SubtitleData("subtitles.welcome.1", 0.51f, 2f) };
            // Playing restarts the list from its first entry: the first line runs 0 to 0.5 s, the
            // second only 0.5 to 0.51 s, and the third 0.51 to 2 s, so one second in the third
            // line must be showing.
            subtitles.Play();
            Play("wait 1");
            Assert.True(subtitles.TextUI.enabled);
            Assert.Equal("The world must never learn that we exist.", subtitles.TextUI.text);
        }

        [Fact]
        public void StoreLanguage_IsTheGamesLanguageFromTheStart()
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN", "german");
            Boot();
            // A fresh data folder normally stops on the language screen (see BootToMainMenu). With
            // the store reporting german, thirteen seconds lead straight to the main menu, already
            // in German.
            Play("wait 13");
            Assert.IsType<MainMenuViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal("german", Locale.Instance.GetCurrentLanguage().LanguageFolderName);
            Assert.Equal("Neues Spiel", Label("NewGameButton"));
        }
    }
}
