/*
 * Drives the agency upgrade and agency weapon systems in a paused new game with the Economy focus,
 * both by calling the managers directly and by scripted Play commands that click named interface
 * objects. Every test calls NewGame first, which starts the game and caches the two manager
 * singletons that the helpers read. GlobalInfluence writes the same influence into every aspect of
 * every region and steps the engine once. ReachWeaponPoint builds on it: it pushes influence past
 * a weapon point, moves time on a day and returns the weapons box that opens. Assertions then
 * check points, factors, interface texts, the log and the timing of cooldowns.
 */
using System.Linq;
using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.AgencyWeapons;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Map;
using Agenda.Map.Windows;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.UpgradeTree;
using Agenda.Views.UpgradeView;
using Agenda.Views.WorldView;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>
    /// Agency upgrades and agency weapons in a new game with the Economy focus, paused: points, the
    /// upgrade view, the weapons box and bar, and the rules they rest on.
    /// </summary>
    public class UpgradesTests : GameTest
    {
        /// <summary>
        /// Both are filled by NewGame and stay null until it runs, so every helper below needs
        /// NewGame called first in the test.
        /// </summary>
        AgencyUpgradeManager Upgrades;
        AgencyWeaponsManager Weapons;

        /// <summary>
        /// Normal is the default, and only the cooldown test passes Hard. That is why its cooldown
        /// and warfare numbers differ from the other tests.
        /// </summary>
        void NewGame(GameplayDifficulty difficulty = GameplayDifficulty.Normal)
        {
            StartPausedGame(difficulty, AspectType.Economy);
            Upgrades = AgencyUpgradeManager.Instance;
            Weapons = AgencyWeaponsManager.Instance;
        }

        AgencyUpgrade Upgrade(string id)
        {
            // Single throws when no upgrade has the identifier or when more than one does, so a
            // missing or duplicated id fails at the lookup instead of at a later assertion.
            return Upgrades.Upgrades.Single(u => u.Identifier == id);
        }

        /// <summary>Sets every aspect's influence in every region, so the agency's global influence is that value.</summary>
        static void GlobalInfluence(float value)
        {
            foreach (Region region in WorldMap.Instance.Regions)
            {
                foreach (Aspect aspect in region.Aspects)
                {
                    aspect.Data.SetInfluence(value);
                }
            }
            // One engine step after the writes lets the game react before the callers assert. The
            // point totals and badge text checked right after each call rely on it.
            Engine.Step();
        }

        /// <summary>Raises the influence past the next weapon point; the weapons box opens on the next day.</summary>
        AgencyWeaponsMessageBox ReachWeaponPoint(int index)
        {
            // Adding 0.01 to the point's own threshold puts global influence strictly above it,
            // whichever comparison the point uses.
            GlobalInfluence(Weapons.AgencyWeaponPoints[index].Influence + 0.01f);
            // The box only appears once a day has passed and a second of play has run, so both
            // steps are needed before the screen is read.
            TimeManager.Instance.AddDays(1);
            Play("wait 1");
            // IsType fails when no screen or a different screen is current, and it returns the box
            // already cast.
            return Assert.IsType<AgencyWeaponsMessageBox>(Interface.Instance.CurrentScreen);
        }

        static Toggle[] WeaponToggles(AgencyWeaponsMessageBox box)
        {
            // The toggles come back in child order. Callers index them as if that order follows
            // Weapons.AgencyWeapons, for example toggle 2 for the weapon at index 2.
            return box.WeaponToggleGroup.GetComponentsInChildren<AgencyWeaponToggle>().Select(t => t.Toggle).ToArray();
        }

        #region Jobs
        [Fact]
        public void Points_InfluenceMarksPayOnce_OutcomesAddTheirs_BadgeShowsThem()
        {
            NewGame();
            Text badge = WorldViewUpgrades.Instance.RemainingUpgradePointsText;
            // A new game starts with one point, and the badge shows the same number as text.
            Assert.Equal(1, Upgrades.RemainingUpgradePoints);
            Assert.Equal("1", badge.text);

            // At 0.12 the total goes from 1 to 3, so two influence marks lie at or below 0.12.
            GlobalInfluence(0.12f);
            Assert.Equal(3, Upgrades.RemainingUpgradePoints);
            Assert.Equal("3", badge.text);

            // A drop and the same rise again pay nothing: the highest influence reached counts.
            GlobalInfluence(0.02f);
            GlobalInfluence(0.12f);
            // 0.31 passes three further marks: 3 + 3 = 6.
            GlobalInfluence(0.31f);
            Assert.Equal(6, Upgrades.RemainingUpgradePoints);

            // The first template with at least one outcome that pays points. SpawnOperation then
            // makes the instance whose outcome is forced below.
            Operation template = OperationManager.Instance.OperationTemplates.First(o => o.Outcomes.Any(c => c.UpgradePointsGained > 0));
            Operation operation = OperationManager.Instance.SpawnOperation(template);
            // The operation is placed in a branch region, the kind the agency holds from the
            // start.
            operation.Region = WorldMap.Instance.Regions.First(r => r.Branch);
            operation.SelectedOutcome = operation.Outcomes.First(c => c.UpgradePointsGained > 0);
            operation.Resolve();
            // Resolving adds the outcome's points on top of the 6 from influence, and the badge
            // follows the new total.
            Assert.Equal(6 + operation.SelectedOutcome.UpgradePointsGained, Upgrades.RemainingUpgradePoints);
            Assert.Equal(Upgrades.RemainingUpgradePoints.ToString(), badge.text);
        }

        [Fact]
        public void Buy_ThroughTheView_TakesPointsRaisesFactorsShowsChangesAndReturnsToTheMap()
        {
            // This is set before NewGame so it is already in place when the game starts. Every
            // text compared below is English.
            System.Environment.SetEnvironmentVariable("STEAM_STANDIN", "english");
            NewGame();
            // 0.06 passes one mark, so the view should show the starting point plus one: 2.
            GlobalInfluence(0.06f);
            UpgradeTreeNode selected = null;
            // The listener records each node the tree selects, so the test can tell which upgrade
            // a click picked.
            UpgradeTree.Instance.SelectedChanged.AddListener(n => selected = n);

            Play("click UpgradesButton\nwait 1");
            UpgradeViewScreen view = Assert.IsType<UpgradeViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal(CameraWindowType.Upgrades, WorldCamera.Instance.CurrentWindow.Type);
            Assert.Equal(6, UpgradeTree.Instance.GetComponentsInChildren<UpgradeTreeNode>().Length);
            Assert.Equal("Locked", Find<UpgradeTreeNode>("Upgrade_propaganda").StateText.text);
            Assert.Equal("Upgrade points: 2", view.PointsText.text);
            // With no node selected, Buy stays off even though 2 points are free.
            Assert.False(view.BuyButton.interactable);

            Play("click Upgrade_training");
            Assert.Same(Upgrade("training"), selected.Upgrade);
            Assert.Equal("Military operations take 10% less time", view.SelectedLevelDescriptionText.text);
            // Training level 1 costs one point, leaving 2 - 1 = 1. The Military duration factor
            // drops from 1 to 0.9, the 10% in the description.
            Play("click BuyUpgradeButton\nwait 1");
            Assert.Equal(1, Upgrade("training").CurrentLevel);
            Assert.Equal(1, Upgrades.RemainingUpgradePoints);
            Assert.Equal(0.9f, Upgrades.OperationDurationPerAspect[AspectType.Military], 4);
            // It opens a Military operation: the aspect's achievement.
            Assert.Contains("[store] achievement unlocked: general", Log.ToString());
            UpgradeChangesViewScreen changes = Assert.IsType<UpgradeChangesViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Equal("Military operation duration: 100% -> 90%", changes.ChangesText.text);
            // Training has two levels, so one more purchase is possible later.
            Assert.Equal("Level 1/2", changes.LevelText.text);

            Play("click UpgradeChangesOkButton\nwait 1");
            Assert.Same(view, Interface.Instance.CurrentScreen);
            Assert.Equal("1/2", selected.LevelText.text);
            // Level 2 costs 2 but only 1 point remains, which is why Buy stays off on the next
            // line.
            Assert.Equal("Cost: 2", selected.CostText.text);
            Assert.False(view.BuyButton.interactable);

            Play("click UpgradeBackButton\nwait 1");
            // Back empties the screen stack, returns the camera to the map window and hides the
            // upgrade canvas.
            Assert.True(Interface.Instance.IsStackEmpty);
            Assert.Equal(CameraWindowType.Map, WorldCamera.Instance.CurrentWindow.Type);
            Assert.False(Interface.Instance.AgencyUpgradeCanvas.activeSelf);

            // Media's two upgrades each open an operation: its achievement waits for the second.
            Upgrades.RemainingUpgradePoints = 10;
            Upgrades.IncreaseLevel(Upgrade("spin"));
            Assert.DoesNotContain("achievement unlocked: mediamogul", Log.ToString());
            Upgrades.IncreaseLevel(Upgrade("propaganda"));
            Assert.Contains("[store] achievement unlocked: mediamogul", Log.ToString());
        }

        [Fact]
        public void WeaponPoint_OpensTheBoxOnce_OkAddsTheChosenWeapon_UsedOnesGreyed()
        {
            NewGame();
            AgencyWeaponsMessageBox box = ReachWeaponPoint(0);
            Assert.True(Weapons.AgencyWeaponPoints[0].IsReached);
            // The box holds one toggle for each weapon, and the first weapon is selected when it
            // opens.
            Assert.Equal(Weapons.AgencyWeapons.Count, WeaponToggles(box).Length);
            Assert.Same(Weapons.AgencyWeapons[0], box.SelectedAgencyWeapon);

            // The click picks the Market Crash toggle by name before OK. OK closes the box and
            // adds one bar item for the chosen weapon.
            Play("click Market Crash\nwait 1\nclick AgencyWeaponsBox/Panel/OkButton\nwait 1");
            AgencyWeapon crash = Weapons.AgencyWeapons[2];
            Assert.True(Interface.Instance.IsStackEmpty);
            Assert.Same(crash, Weapons.AgencyWeaponItems.Single().Weapon);
            Assert.True(crash.IsChosen);
            // The new item is parented to the weapon bar, which is how its activation button
            // reaches the screen.
            Assert.Same(Weapons.WeaponBarParent, Weapons.AgencyWeaponItems[0].transform.parent);
            Assert.Contains("[button ActivateWeaponButton]", CommandPlayer.DescribeScreen());
            // The bar hides with the HUD under the region view.
            Play("clickat " + WorldMap.Instance.Regions.First(r => r.Branch).name + "\nwait 1");
            Assert.DoesNotContain("[button ActivateWeaponButton]", CommandPlayer.DescribeScreen());
            Play("click BackButton\nwait 1");

            // Staying above the point opens nothing more.
            TimeManager.Instance.AddDays(2);
            Assert.True(Interface.Instance.IsStackEmpty);

            // The second box greys the weapon chosen at the first. Its toggle is not interactable,
            // shows the used-up image and is disabled.
            box = ReachWeaponPoint(1);
            Toggle used = WeaponToggles(box)[2];
            Assert.False(used.interactable);
            Assert.True(used.GetComponent<AgencyWeaponToggle>().UsedUpImage.enabled);
            Assert.False(used.enabled);
        }

        [Fact]
        public void Weapon_AppliesRegionAndAgencyModifiers_ThenCoolsDownDayByDay()
        {
            NewGame();
            ReachWeaponPoint(0);
            // OK is clicked without choosing, so the default first weapon is added.
            Play("wait 1\nclick AgencyWeaponsBox/Panel/OkButton\nwait 1");
            AgencyWeaponItem item = Weapons.AgencyWeaponItems.Single();
            AgencyWeapon blitz = item.Weapon;
            Region[] branches = WorldMap.Instance.Regions.Where(r => r.Branch).ToArray();
            // The modifier counts are saved per branch so each region can be checked for exactly
            // one new modifier.
            int[] before = branches.Select(r => r.AspectModifiers.Count).ToArray();
            AgencyWeapon activated = null;
            Weapons.OnAgencyWeaponActivated.AddListener(w => activated = w);

            Play("click ActivateWeaponButton");
            Assert.Same(blitz, activated);
            for (int i = 0; i < branches.Length; i++)
            {
                Assert.Equal(before[i] + 1, branches[i].AspectModifiers.Count);
                Assert.Equal(AspectType.Media, branches[i].AspectModifiers.Last().Type);
            }
            // While active, the weapon scales the upgrades' effects by 1.5, and the button empties
            // its fill to 0.
            Assert.Equal(1.5f, Agency.Agency.Instance.UpgradeEffectFactorIncrease, 4);
            Assert.False(item.ActivationButton.interactable);
            Assert.Equal(0f, item.ButtonImageForeground.fillAmount);

            // After 4 days, 6 days of cooldown remain. The fill of 0.4 matches 4 of 10 days gone.
            TimeManager.Instance.AddDays(4);
            Assert.Equal(6, item.CurrentCooldown);
            Assert.Equal(0.4f, item.ButtonImageForeground.fillAmount, 4);
            // Six more days finish the cooldown. The factor is back at 1 and the button is full
            // and usable again.
            TimeManager.Instance.AddDays(6);
            Assert.Equal(1f, Agency.Agency.Instance.UpgradeEffectFactorIncrease);
            Assert.True(item.ActivationButton.interactable);
            Assert.Equal(1f, item.ButtonImageForeground.fillAmount);
        }
        #endregion

        #region Rules
        [Fact]
        public void WeaponPoints_TwoPassedInOneDay_OpenTheirBoxesOneAfterTheOther()
        {
            NewGame();
            // Raising influence past point 1 also passes point 0. The box shown is point 0's, and
            // point 1 is not yet reached.
            ReachWeaponPoint(1);
            Assert.False(Weapons.AgencyWeaponPoints[1].IsReached);
            Play("click AgencyWeaponsBox/Panel/OkButton\nwait 1");
            // Point 1's box only opens on the following day, after the first box is closed.
            TimeManager.Instance.AddDays(1);
            Play("wait 1");
            Assert.True(Weapons.AgencyWeaponPoints[1].IsReached);
            Assert.IsType<AgencyWeaponsMessageBox>(Interface.Instance.CurrentScreen);
        }

        [Fact]
        public void CanIncreaseLevel_NeedsAConditionAboveZero_RoomToRise_AndThePrice()
        {
            NewGame();
            AgencyUpgrade spin = Upgrade("spin"), propaganda = Upgrade("propaganda");
            Upgrades.RemainingUpgradePoints = 10;
            // Propaganda needs spin above level 0, so with 10 points it still cannot rise.
            Assert.False(propaganda.CanIncreaseLevel());

            // A refused IncreaseLevel changes neither the level nor the points, and it logs the
            // upgrade's name key as is.
            Upgrades.IncreaseLevel(propaganda);
            Assert.Equal(0, propaganda.CurrentLevel);
            Assert.Equal(10, Upgrades.RemainingUpgradePoints);
            Assert.Contains("Upgrade can't increase level upgrade.propaganda.name", Log.ToString());

            Upgrades.IncreaseLevel(spin);
            Assert.True(propaganda.CanIncreaseLevel());
            // With spin at level 1, propaganda can rise on 10 points but not on 1, so its price is
            // more than 1.
            Upgrades.RemainingUpgradePoints = 1;
            Assert.False(propaganda.CanIncreaseLevel());
            Upgrades.RemainingUpgradePoints = 10;
            Upgrades.IncreaseLevel(spin);
            // Spin level 2 costs 2, taking 10 to 8. At level 2 spin has no room left, so
            // CanIncreaseLevel is false.
            Assert.Equal(8, Upgrades.RemainingUpgradePoints);
            Assert.False(spin.CanIncreaseLevel());
        }

        [Fact]
        public void Factors_AddUpOverUpgrades_RecomputeFromNeutral_AndScaleWithTheWeaponsModifiers()
        {
            NewGame();
            // These calls pass false, and the factors are then computed once by the explicit
            // UpdateUpgradeFactors call. Aspects no upgrade touches, such as Economy influence,
            // stay at the neutral 1.
            Upgrades.IncreaseLevel(Upgrade("research"), false);
            Upgrades.IncreaseLevel(Upgrade("spin"), false);
            Upgrades.IncreaseLevel(Upgrade("propaganda"), false);
            Upgrades.IncreaseLevel(Upgrade("lobbying"), false);
            Upgrades.UpdateUpgradeFactors();

            Assert.Equal(1.2f, Upgrades.InfluenceGainPerAspect[AspectType.Media], 4);
            Assert.Equal(1.1f, Upgrades.InfluenceGainPerAspect[AspectType.Science], 4);
            Assert.Equal(1f, Upgrades.InfluenceGainPerAspect[AspectType.Economy]);
            Assert.Equal(1.1f, Upgrades.PowerGainPerAspect[AspectType.Media], 4);
            Assert.Equal(0.9f, Upgrades.ExposureGain, 4);
            Assert.Equal(0.9f, Upgrades.OperationCostPerAspect[AspectType.Economy], 4);

            // Media Blitz and Think Tank make the upgrades' effects half as strong again.
            Weapons.ActivateWeapon(Weapons.AgencyWeapons[0]);
            Weapons.ActivateWeapon(Weapons.AgencyWeapons[3]);
            // Apply runs each weapon item, which puts its modifiers in place before the getters
            // read the scaled factors.
            Weapons.AgencyWeaponItems.ForEach(item => item.Apply());
            // Each upgrade's distance from neutral grows by 1.5. Exposure 0.9 sits 0.1 below 1,
            // scaled to 0.15, giving 0.85. Media influence 1.2 sits 0.2 above, scaled to 0.3,
            // giving 1.3.
            Assert.Equal(0.85f, Upgrades.GetExposureGain(), 4);
            Assert.Equal(0.85f, Upgrades.GetOperationCostPerAspect(AspectType.Politics), 4);
            Assert.Equal(1.3f, Upgrades.GetInfluenceGainPerAspect(AspectType.Media), 4);
        }

        [Fact]
        public void Unlocking_ComesWhenAConditionRises_Once()
        {
            NewGame();
            AgencyUpgrade spin = Upgrade("spin"), propaganda = Upgrade("propaganda");
            int unlocked = 0;
            propaganda.OnUpgradeUnlocked.AddListener(u => unlocked++);
            Assert.True(spin.IsUnlocked);
            Assert.False(propaganda.IsUnlocked);

            // A level in an upgrade that propaganda does not depend on leaves it locked.
            Upgrades.IncreaseLevel(Upgrade("funding"), false);
            Assert.False(propaganda.IsUnlocked);
            Upgrades.IncreaseLevel(spin, false);
            // Spin's second level must not fire propaganda's unlock event again, so the count
            // stays at 1.
            Upgrades.IncreaseLevel(spin, false);
            Assert.True(propaganda.IsUnlocked);
            Assert.Equal(1, unlocked);
        }

        [Fact]
        public void Cooldown_FollowsTheDifficulty_BlocksUseUntilOver_DurationEndsOnce()
        {
            NewGame(GameplayDifficulty.Hard);
            // Hard scales weapon cooldowns by 1.5, so Market Crash's cooldown comes out at 30
            // days.
            Assert.Equal(1.5f, Weapons.WeaponCooldownFactor);
            AgencyWeapon crash = Weapons.AgencyWeapons[2];
            Assert.Equal(30, crash.TotalCooldownModified);
            Weapons.ActivateWeapon(crash);
            AgencyWeaponItem item = Weapons.AgencyWeaponItems.Single();
            int cooledDown = 0;
            Weapons.OnAgencyWeaponCooldownExpired.AddListener(i => cooledDown++);

            item.Apply();
            int modifiers = Agency.Agency.Instance.AgencyModifiers.Count;
            Assert.Equal(30, item.CurrentCooldown);
            // A second Apply during cooldown adds no agency modifier and only logs the refusal.
            item.Apply();
            Assert.Equal(modifiers, Agency.Agency.Instance.AgencyModifiers.Count);
            Assert.Contains("Agency weapon Market Crash is on cooldown!", Log.ToString());

            // After 7 days the duration has run its full length and the agency's operation
            // duration factor is back at 1.
            TimeManager.Instance.AddDays(7);
            Assert.Equal(crash.TotalDuration, item.CurrentDuration);
            Assert.Equal(1f, Agency.Agency.Instance.OperationDurationFactor);
            // 7 + 23 = 30 days clears the cooldown and fires the expiry event once. One more day
            // must not fire it again.
            TimeManager.Instance.AddDays(23);
            Assert.Equal(0, item.CurrentCooldown);
            Assert.Equal(1, cooledDown);
            TimeManager.Instance.AddDays(1);
            Assert.Equal(1, cooledDown);
        }
        #endregion
    }
}
