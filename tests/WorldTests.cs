/*
 * Exercises the world systems in a paused new game with the Military focus: time speed, monthly
 * branch payouts, rebellion, allies, warfare, breakdown, map overlays, camera input, pickups,
 * cheats and music. NewGame must come first; it starts the game and caches Eastern Europe, the
 * Military branch, and Russia, the region most tests set against it. Data reaches an aspect's data
 * object, Count counts active objects by exact name, and AllyAgainstRussia sets up the conditions
 * the warfare tests build on. Tests change values directly, move time with Days or Play, and then
 * assert on region state, manager lists, screen text and spawned markers.
 */
using System.Linq;
using Advance.Utilities.ShowableElement;
using Agenda.Agency;
using Agenda.Ally;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Map;
using Agenda.Map.Props;
using Agenda.MapOverlay;
using Agenda.Rebellion;
using Agenda.Regions;
using Agenda.Simulation;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Warfare;
using Agenda.WorldActivity;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>
    /// The world of a new game with the Military focus (its branch opens in Eastern Europe), paused:
    /// time, the simulation, allies, warfare, rebellion, breakdown, the map and the cheats.
    /// </summary>
    public class WorldTests : GameTest
    {
        /// <summary>
        /// Filled by NewGame. East is the starting branch region, which the month and ally tests
        /// depend on.
        /// </summary>
        Region East, Russia;

        void NewGame(GameplayDifficulty difficulty = GameplayDifficulty.Normal)
        {
            StartPausedGame(difficulty, AspectType.Military);
            East = WorldMap.Instance.GetRegion(RegionName.EasternEurope);
            Russia = WorldMap.Instance.GetRegion(RegionName.Russia);
        }

        static AspectData Data(Region region, AspectType type)
        {
            return region.GetAspect(type).Data;
        }

        static int Count(string name)
        {
            // Only objects active in the hierarchy count. Spawned prefabs carry Unity's "(Clone)"
            // suffix, so callers pass that full name.
            return Object.FindObjectsOfType<Transform>().Count(t => t.name == name && t.gameObject.activeInHierarchy);
        }

        /// <summary>Eastern Europe becomes an ally; its military power is 0.3, Russia's as given, the Middle East's level.</summary>
        void AllyAgainstRussia(float russianMilitary)
        {
            // Military influence 0.5 with Politics power 0.5 is enough for an alliance after one
            // day; the ally test shows 0.3 influence is enough too.
            Data(East, AspectType.Military).SetInfluence(0.5f);
            Data(East, AspectType.Politics).SetPower(0.5f);
            // East's military power is fixed at 0.3, so the Russian value alone sets the gap that
            // the warfare tests probe.
            Data(East, AspectType.Military).SetPower(0.3f);
            Data(WorldMap.Instance.GetRegion(RegionName.MiddleEast), AspectType.Military).SetPower(0.3f);
            Data(Russia, AspectType.Military).SetPower(russianMilitary);
            Days(1);
            // Failing here stops a warfare test at the alliance instead of at a later, less clear
            // assertion.
            Assert.True(East.IsAlly);
        }

        #region Jobs
        [Fact]
        public void Time_ButtonsSetSpeed_BoxAndInfoGiveThePlayersSpeedBack()
        {
            NewGame();
            System.DateTime start = TimeManager.Instance.Date;
            // While paused, a second of play must not move the date.
            Play("wait 2");
            Assert.Equal(start, TimeManager.Instance.Date);

            Play("click TimeFastButton\nwait 2");
            Assert.Equal(3f, TimeManager.Instance.TimeFactor);
            // At factor 3, two seconds of play move the date by five to seven days.
            Assert.InRange((TimeManager.Instance.Date - start).TotalDays, 5, 7);

            // Exposure 0.3 passes the rebellion point. Its box pauses time, and closing it
            // restores the Fast speed chosen before.
            Agency.Agency.Instance.Exposure = 0.3f;
            Play("wait 1");
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);
            Play("click RebellionBox/Panel/OkButton\nwait 1");
            Assert.Equal(TimeScale.Fast, TimeManager.Instance.TimeScale);

            // The info screen also pauses time, and leaving it gives back Fast.
            Play("click InfoButton\nwait 1.5");
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);
            Play("click InfoBackButton\nwait 1.5");
            Assert.Equal(TimeScale.Fast, TimeManager.Instance.TimeScale);
        }

        [Fact]
        public void Month_PaysBranchProductionIntoAgency_AndTellsTheFeed()
        {
            NewGame();
            Assert.True(East.Branch);
            // Economy influence and power in the branch drive the monthly payout.
            Data(East, AspectType.Economy).SetInfluence(0.5f);
            Data(East, AspectType.Economy).SetPower(0.5f);
            float money = Agency.Agency.Instance.Money;

            // Eleven seconds at Fast cross the end of the first month.
            Play("click TimeFastButton\nwait 11");
            Assert.True(TimeManager.Instance.Date.Month > 1);
            Assert.InRange(Agency.Agency.Instance.Money - money, 50f, 90f);
            Assert.Contains("delivered this month's resources", CommandPlayer.DescribeScreen());
            // The month also takes influence from the branch, the loss measured in the month rule
            // test.
            Assert.True(Data(East, AspectType.Economy).Influence < 0.5f);
        }

        [Fact]
        public void Rebellion_PointOpensItsBoxOnce_ClosingStartsARebellionThatEnds()
        {
            NewGame();
            // Two writes past the point within one frame open only a single box.
            Agency.Agency.Instance.Exposure = 0.26f;
            Agency.Agency.Instance.Exposure = 0.3f;
            Play("wait 1");
            Assert.Equal(1, Count("RebellionBox"));
            Assert.Contains("\"Unrest\"", CommandPlayer.DescribeScreen());
            // The rebellion tag is added only when the box is closed, not when it opens.
            Assert.False(East.HasTag("rebellion"));

            Play("click RebellionBox/Panel/OkButton\nwait 1");
            Assert.True(East.HasTag("rebellion"));
            Assert.Equal(1, Count("RebellionMarker(Clone)"));
            Assert.Equal(1, GameplayStatistics.Instance.RebellionCount);

            // Ninety days end the rebellion; the extra second lets the marker be removed.
            Days(90);
            Play("wait 1");
            Assert.False(East.HasTag("rebellion"));
            Assert.Equal(0, Count("RebellionMarker(Clone)"));
        }

        [Fact]
        public void Ally_FormsWithTagModifiersAndMarker()
        {
            NewGame();
            // 0.3 Military influence with 0.5 Politics power is enough, and forming the ally adds
            // two modifiers and one marker.
            Data(East, AspectType.Military).SetInfluence(0.3f);
            Data(East, AspectType.Politics).SetPower(0.5f);
            Days(1);
            Assert.True(East.IsAlly);
            Assert.Equal(2, East.AspectModifiers.Count);
            Assert.Equal(1, Count("AllyMarker(Clone)"));
            Assert.False(Russia.IsAlly);
        }

        [Fact]
        public void Warfare_StartsAfterEntryDays_WithLine_AndEndsOnLowInfluence()
        {
            NewGame();
            // Russia at 0.9 against East's 0.3 gives a gap of 0.6, wide enough for war.
            AllyAgainstRussia(0.9f);
            // War starts after the entry days; the short wait lets the line object spawn.
            Days(30);
            Play("wait 0.1");
            WarfareState war = Assert.Single(WarfareManager.Instance.ActiveWarfares);
            Assert.True(East.IsInWarfare && Russia.IsInWarfare);
            Assert.Equal(1, Count("WarfareLine(Clone)"));

            Days(30);
            Play("wait 2");
            // The ended war moves from the active list to the cooldown list, both regions leave
            // warfare and the line is removed.
            Assert.Empty(WarfareManager.Instance.ActiveWarfares);
            Assert.Contains(war, WarfareManager.Instance.CooldownWarfares);
            Assert.False(East.IsInWarfare || Russia.IsInWarfare);
            Assert.Equal(0, Count("WarfareLine(Clone)"));
        }

        [Fact]
        public void Breakdown_MarkerComesAndGoes()
        {
            NewGame();
            // Science power at 0 puts the branch in breakdown within a day and sets the statistic.
            Data(East, AspectType.Science).SetPower(0f);
            Days(1);
            Assert.True(East.IsInBreakdown);
            Assert.True(GameplayStatistics.Instance.BreakdownStarted);
            Play("wait 1");
            Assert.Contains("\"Breakdown\"", CommandPlayer.DescribeScreen());
            // The marker hides under the region view and comes back after it.
            ShowableElementScale marker = Object.FindObjectOfType<RegionBreakdownDisplay>().ScaleElement;
            Play("clickat EasternEurope\nwait 1");
            Assert.Equal(ShowableElementState.Hidden, marker.State);
            Play("click BackButton\nwait 1");
            Assert.Equal(ShowableElementState.Shown, marker.State);

            // Power 0.5 is above the exit level, so the breakdown ends.
            Data(East, AspectType.Science).SetPower(0.5f);
            Days(1);
            Assert.False(East.IsInBreakdown);
        }

        [Fact]
        public void Overlays_CycleWithTheButton()
        {
            NewGame();
            // Scaled to the range of values that every region shares: the min colour, not NaN.
            Object.FindObjectOfType<MapOverlayRegionInfluence>().IsScalingInInfluenceRange = true;
            Object.FindObjectOfType<MapOverlayRegionPower>().IsScalingInPowerRange = true;
            foreach (Region region in WorldMap.Instance.Regions)
            {
                // Every region gets the same power, so the overlay range has zero width.
                region.Aspects.ForEach(a => a.Data.SetPower(0.5f));
            }
            // The first click moves from Branches to Influence and turns on custom region colours.
            Play("click MapOverlayButton\nwait 1");
            Assert.Equal("Influence", Find<Text>("MapOverlayName").text);
            Assert.True(WorldMap.Instance.IsRegionColoringCustom);
            Assert.Equal(Object.FindObjectOfType<MapOverlayRegionInfluence>().InfluenceMinRegionColor, East.Color);

            // A refresh hides the influence overlay and goes back to the first.
            MapOverlayManager.Instance.RefreshOverlay();
            Play("wait 1");
            Assert.Equal("Branches", Find<Text>("MapOverlayName").text);
            Assert.False(WorldMap.Instance.IsRegionColoringCustom);
            Assert.Equal(WorldMap.Instance.BranchRegionColor.FillColor, East.Color);
            // Two clicks go Influence then Power; a third click returns to Branches and to the
            // plain branch colour.
            Play("click MapOverlayButton\nwait 1\nclick MapOverlayButton\nwait 1");
            Assert.Equal("Power", Find<Text>("MapOverlayName").text);
            Assert.Equal(Object.FindObjectOfType<MapOverlayRegionPower>().PowerMinRegionColor, East.Color);
            Play("click MapOverlayButton\nwait 1");
            Assert.Equal("Branches", Find<Text>("MapOverlayName").text);
            Assert.False(WorldMap.Instance.IsRegionColoringCustom);
            Assert.Equal(WorldMap.Instance.BranchRegionColor.FillColor, East.Color);
        }

        [Fact]
        public void Camera_PansAndZooms_AClickSelectsVisibleRegionsOnly()
        {
            NewGame();
            // Holding D pans the camera right and one scroll step zooms.
            Play("hold D 0.5\nscroll 1\nwait 1");
            Assert.InRange(WorldCamera.Instance.Position.x, 3f, 7f);
            Assert.InRange(WorldCamera.Instance.Zoom, -17.5f, -16f);
            float x = WorldCamera.Instance.desiredPosition.x;
            // An offset of a tenth of the screen moves the desired x by more than one world unit.
            WorldCamera.Instance.OffsetScreen(new Vector2(0.1f, 0f));
            Assert.True(WorldCamera.Instance.desiredPosition.x > x + 1f);

            // With the camera panned like this, Oceania is out of view, so clicking it selects
            // nothing.
            Play("clickat Oceania\nwait 0.5");
            Assert.Null(WorldMap.Instance.SelectedRegion);
            // Selecting Russia also zooms the camera in to about -10.
            Play("clickat Russia\nwait 1");
            Assert.Equal(Russia, WorldMap.Instance.SelectedRegion);
            Assert.InRange(WorldCamera.Instance.Zoom, -10.5f, -9.5f);
        }

        [Fact]
        public void Camera_FollowsAOneFingerPan_AndZoomsOnATwoFingerPinch()
        {
            NewGame();
            Vector2 position = WorldCamera.Instance.Position;
            float zoom = WorldCamera.Instance.Zoom;
            for (int i = 0; i <= 10; i++)
            {
                // The finger moves from x 640 to 440 in 20-pixel steps over 11 frames, Began then
                // Moved, with one engine step after each.
                InputDevice.SetTouches(new Touch { position = new Vector2(640f - 20f * i, 360f), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
                Engine.Step();
            }
            InputDevice.SetTouches(new Touch { position = new Vector2(440f, 360f), phase = TouchPhase.Ended });
            Play("wait 1");
            // Dragging the finger left moves the camera right, and the drag selects no region.
            Assert.True(WorldCamera.Instance.Position.x > position.x + 0.5f);
            Assert.Null(WorldMap.Instance.SelectedRegion);

            for (int i = 0; i <= 10; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                // The fingers start 80 pixels apart and end 280 apart. Spreading them raises the
                // zoom by more than 0.2.
                InputDevice.SetTouches(new Touch { position = new Vector2(600f - 10f * i, 360f), phase = phase }, new Touch { position = new Vector2(680f + 10f * i, 360f), phase = phase });
                Engine.Step();
            }
            Play("wait 1");
            Assert.True(WorldCamera.Instance.Zoom > zoom + 0.2f);

            // A tap selects the region under the finger (the mouse rests off the HUD).
            Vector3 russia = Camera.main.WorldToScreenPoint(Russia.RegionCentralPoint.position);
            InputDevice.SetMousePosition(russia);
            InputDevice.SetTouches(new Touch { position = russia, phase = TouchPhase.Began });
            Engine.Step();
            InputDevice.SetTouches(new Touch { position = russia, phase = TouchPhase.Ended });
            Play("wait 1");
            Assert.Equal(Russia, WorldMap.Instance.SelectedRegion);
        }

        [Fact]
        public void Popup_ClickCollectsItsReward()
        {
            NewGame();
            // Test keys must be switched on before B spawns a popup.
            Object.FindObjectOfType<SimulationTest>().UseTestInputKeys = true;
            Play("key B\nwait 1");
            ResourcePopupItem popup = Object.FindObjectOfType<ResourcePopupItem>();
            float total = AspectHelper.AspectTypes.Sum(t => Agency.Agency.Instance.GetResource(t));
            // The expected gain is the reward after the ResourceGain upgrade modifier, summed over
            // every aspect.
            int reward = AspectHelper.AspectTypes.Sum(t => popup.Reward.ModifiedCost(t, Agency.Upgrades.AgencyUpgradeModifierType.ResourceGain));

            Play("clickat ResourcePopup(Clone)\nwait 1");
            Assert.Equal(total + reward, AspectHelper.AspectTypes.Sum(t => Agency.Agency.Instance.GetResource(t)));
            // Unity's == treats a destroyed object as null, so this shows the popup was destroyed
            // after the click.
            Assert.True(popup == null);
        }

        [Fact]
        public void Airplane_FliesAndAClickExplodesItIntoResources()
        {
            NewGame();
            // Planes already flying are removed first, so exactly one new plane is counted.
            foreach (Airplane flying in Object.FindObjectsOfType<Airplane>().Where(p => p.gameObject.activeSelf))
            {
                flying.Explode(false);
            }
            // Chance 1 for one day spawns a plane. Setting it back to 0 stops any more.
            AirplaneManager.Instance.SpawnChance = 1f;
            Days(1);
            AirplaneManager.Instance.SpawnChance = 0f;
            Play("click TimeNormalButton");
            Airplane plane = Assert.Single(Object.FindObjectsOfType<Airplane>(), p => p.gameObject.activeSelf);
            Vector3 from = plane.transform.position;
            Play("wait 0.5");
            Assert.NotEqual(from, plane.transform.position);

            float total = AspectHelper.AspectTypes.Sum(t => Agency.Agency.Instance.GetResource(t));
            Play("clickat " + plane.name);
            // Clicking the plane adds four to eight resources in total and deactivates it.
            Assert.InRange(AspectHelper.AspectTypes.Sum(t => Agency.Agency.Instance.GetResource(t)) - total, 4f, 8f);
            Assert.False(plane.gameObject.activeSelf);
        }

        [Fact]
        public void Cheats_KeysAndBoxButtons()
        {
            NewGame();
            // Without test keys, T does nothing. With them, T starts a war for East and Russia,
            // and Shift+T ends it.
            Play("key T\nwait 0.1");
            Assert.False(East.IsInWarfare);
            Object.FindObjectOfType<SimulationTest>().UseTestInputKeys = true;
            Play("key T\nwait 0.1");
            Assert.True(East.IsInWarfare && Russia.IsInWarfare);
            InputDevice.HoldKey(KeyCode.LeftShift, true);
            Play("key T");
            InputDevice.HoldKey(KeyCode.LeftShift, false);
            Assert.False(East.IsInWarfare);

            float money = Agency.Agency.Instance.Money;
            System.DateTime date = TimeManager.Instance.Date;
            // The cheat buttons give at least 100 money, add exactly 30 days and raise exposure to
            // between 0.1 and 0.2.
            Play("click CheatsButton\nwait 1\nclick GiveResourcesButton\nclick AddDaysButton\nclick AddExposureButton");
            Assert.True(Agency.Agency.Instance.Money >= money + 100f);
            Assert.Equal(30, (TimeManager.Instance.Date - date).Days);
            Assert.InRange(Agency.Agency.Instance.Exposure, 0.1f, 0.2f);
        }

        [Fact]
        public void Music_FollowsExposure()
        {
            NewGame();
            FadeAudioSourceMultiple music = Object.FindObjectOfType<FadeAudioSourceMultiple>();
            // Source 0 plays at the start, and exposure 0.65 fades the music to source 2.
            Assert.Equal(0, music.CurrentSourceIndex);
            Agency.Agency.Instance.Exposure = 0.65f;
            Play("wait 2");
            Assert.Equal(2, music.CurrentSourceIndex);
            Assert.Equal(Sound.SoundManager.Instance.MusicVolume, music.Sources[2].volume);
            Assert.Equal(0f, music.Sources[0].volume);

            // A second change while the fade runs: the source it drops from the pair fades out too.
            Agency.Agency.Instance.Exposure = 0.4f;
            Play("wait 0.3");
            Agency.Agency.Instance.Exposure = 0.1f;
            Play("wait 2");
            // Settled at exposure 0.1, only source 0 plays, at full music volume, and the other
            // three are silent.
            Assert.Equal(new[] { Sound.SoundManager.Instance.MusicVolume, 0f, 0f, 0f }, music.Sources.Select(s => s.volume));
        }
        #endregion

        #region Rules
        [Fact]
        public void Month_BranchRegionsLoseInfluenceThatDispersesToTheOtherAspects()
        {
            NewGame();
            Data(East, AspectType.Economy).SetInfluence(0.4f);
            Data(Russia, AspectType.Economy).SetInfluence(0.4f);
            // Over 31 days, 0.02 leaves East's Economy, 0.4 to 0.38, and Media shows 0.0025.
            // Russia is not a branch, so it keeps 0.4.
            Days(31);
            Assert.Equal(0.38f, Data(East, AspectType.Economy).Influence, 4);
            Assert.Equal(0.0025f, Data(East, AspectType.Media).Influence, 4);
            Assert.Equal(0.4f, Data(Russia, AspectType.Economy).Influence, 4);
        }

        [Fact]
        public void Breakdown_EntersBelowEnterAndLeavesOnlyAboveExit()
        {
            NewGame();
            int started = 0;
            Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.AddListener(r => started++);
            // Economy at 0.005 starts the breakdown. Media joining the next day fires no second
            // start.
            Data(East, AspectType.Economy).SetPower(0.005f);
            Days(1);
            Data(East, AspectType.Media).SetPower(0.005f);
            Days(1);
            Assert.Equal(1, started);
            RegionBreakdownDisplay display = Object.FindObjectOfType<RegionBreakdownDisplay>();
            Assert.Equal(2, display.AspectsInBreakdown);

            // Economy at 0.05 is still not above the exit level and stays in the background, while
            // Media at 0.2 leaves.
            Data(East, AspectType.Economy).SetPower(0.05f);
            Data(East, AspectType.Media).SetPower(0.2f);
            Days(1);
            Assert.True(East.IsInBreakdown);
            Assert.Equal(new[] { AspectType.Economy }, display.AspectTypesInBackground);
            // At 0.2 the last aspect leaves, and the region is out of breakdown.
            Data(East, AspectType.Economy).SetPower(0.2f);
            Days(1);
            Assert.False(East.IsInBreakdown);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Ally_IsRecheckedAfterItsDuration(bool conditionsHold)
        {
            NewGame();
            int continued = 0;
            AllyManager.Instance.OnRegionAllyContinue.AddListener(r => continued++);
            Data(East, AspectType.Military).SetInfluence(0.5f);
            Data(East, AspectType.Politics).SetPower(0.5f);
            Days(1);
            Assert.True(East.IsAlly);
            if (!conditionsHold)
            {
                // Politics power 0.05 breaks the conditions for the recheck.
                Data(East, AspectType.Politics).SetPower(0.05f);
            }
            Data(East, AspectType.Military).SetInfluence(conditionsHold ? 1f : 0.5f);
            // One day before the term ends the region is still an ally. The recheck happens on the
            // last day.
            Days(AllyManager.Instance.AllyDurationInDays - 1);
            Assert.True(East.IsAlly);
            Days(1);
            Play("wait 0.1");
            Assert.Equal(conditionsHold, East.IsAlly);
            Assert.Equal(conditionsHold ? 1 : 0, continued);
            // A lapsed ally shows the cross on its start display, and a continued ally does not.
            Assert.Equal(conditionsHold ? 0 : 1, Object.FindObjectsOfType<AllyStartDisplay>().Count(d => d.Cross.gameObject.activeSelf));
            if (conditionsHold)
            {
                // A continued ally gets its modifiers again and is rechecked after another term.
                Assert.Contains(East.AspectModifiers, m => m.Type == AspectType.Politics && m.Data == AspectDataType.Influence);
                Days(AllyManager.Instance.AllyDurationInDays);
                Assert.Equal(2, continued);
            }
        }

        [Fact]
        public void Warfare_NeedsOneAllySideAndTheGap_RebellionLowersTheGap()
        {
            NewGame();
            // Without an ally no potential war forms, even with a 0.6 gap.
            Data(East, AspectType.Military).SetPower(0.3f);
            Data(Russia, AspectType.Military).SetPower(0.9f);
            Days(1);
            Assert.Empty(WarfareManager.Instance.PotentialWarfares);

            // Russia at 0.55 gives a 0.25 gap, too small on Normal. A rebellion tag in Russia
            // lowers the gap needed, and one potential war appears.
            AllyAgainstRussia(0.55f);
            Days(1);
            Assert.Empty(WarfareManager.Instance.PotentialWarfares);
            RegionTagManager.Instance.AddTagToRegion("rebellion", Russia);
            Days(1);
            Assert.Single(WarfareManager.Instance.PotentialWarfares);
        }

        [Fact]
        public void Warfare_HardLowersTheGapOfBothSides()
        {
            NewGame(GameplayDifficulty.Hard);
            // On Hard, Russia at 0.56 against 0.3 gives a 0.26 gap, which is enough for a
            // potential war.
            AllyAgainstRussia(0.56f);
            Days(1);
            Assert.Single(WarfareManager.Instance.PotentialWarfares);
        }

        [Fact]
        public void Warfare_EndsNotBeforeItsMinimumDuration()
        {
            NewGame();
            // Started directly, without ally conditions, the war lasts exactly its minimum
            // duration and leaves the cooldown list after the cooldown days.
            WarfareManager.Instance.StartWarfare(new WarfareState(East, Russia));
            Days(WarfareManager.Instance.WarfareMinimumDurationDays - 1);
            Assert.Single(WarfareManager.Instance.ActiveWarfares);
            Days(1);
            Assert.Empty(WarfareManager.Instance.ActiveWarfares);
            Days(WarfareManager.Instance.WarfareCooldownDays);
            Assert.Empty(WarfareManager.Instance.CooldownWarfares);
        }
        #endregion
    }
}
