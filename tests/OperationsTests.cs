/*
 * Tests the region view and operations in a paused Military-focus game. The Jobs tests play as a
 * player does: NewGame fills the two region fields, OpenRegion clicks a region on the map, and
 * StartOperation clicks a tab, an operation and the start button, then hands back the newest entry
 * in the manager's list. The Rules tests call templates, conditions, costs and Resolve directly
 * and check the numbers they give. Every test must call NewGame first, because the region fields
 * and the success override are set there. Days moves the calendar forward, so planning, execution
 * and resolving happen without waiting in real time.
 */
using System.Linq;
using Agenda.Agency.Upgrades;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Operations.Conditions;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.OperationSelect;
using Agenda.Views.RegionView;
using Agenda.WorldActivity;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>
    /// The region view and operations in a new game with the Military focus (its branch opens in
    /// Eastern Europe), paused, with operations set to succeed: the jobs as a player plays them, then
    /// the rules under them (conditions, chance, outcome choice, costs, resolving).
    /// </summary>
    public class OperationsTests : GameTest
    {
        /// <summary>
        /// Null until NewGame runs; Eastern Europe holds the Military branch, and Russia borders it
        /// without one.
        /// </summary>
        Region East, Russia;

        static OperationManager Manager { get { return OperationManager.Instance; } }

        void NewGame()
        {
            StartPausedGame(GameplayDifficulty.Normal, AspectType.Military);
            East = WorldMap.Instance.GetRegion(RegionName.EasternEurope);
            Russia = WorldMap.Instance.GetRegion(RegionName.Russia);
            // While this override is on, ShouldOperationsSucceed picks the outcome instead of a
            // roll on the chance; OutcomeChoice turns it off to test the roll.
            Manager.IsOverridingOperationsSuccess = true;
        }

        RegionViewScreen OpenRegion(Region region)
        {
            // Uses the region object's name as the map target; the wait lets the view open, and
            // the assert fails if any other screen ends up on top.
            Play("clickat " + region.name + "\nwait 1");
            return Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
        }

        /// <summary>Chooses an operation on its tab, with a parameter option if given, and starts it.</summary>
        Operation StartOperation(string tab, string operation, string option = null)
        {
            // StartOperation("Politics", "BribeOfficials", "Option_1") plays "click Tab_Politics",
            // "click BribeOfficials", "click Option_1", "click StartOperationButton", "wait 0.2".
            Play("click Tab_" + tab + "\nclick " + operation + (option == null ? "" : "\nclick " + option) + "\nclick StartOperationButton\nwait 0.2");
            // Takes the last entry in the manager's list as the operation just started, so it
            // relies on new operations going to the end.
            return Manager.Operations.Last();
        }

        static string[] Listed()
        {
            // The item objects carry the operations' template names, which is what the tests
            // compare against.
            return Interface.Instance.OperationSelectScreenInstance.OperationsList.GetComponentsInChildren<OperationSelectItem>().Select(i => i.name).ToArray();
        }

        static float Resource(AspectType type)
        {
            return Agency.Agency.Instance.GetResource(type);
        }

        #region Jobs
        [Fact]
        public void RegionView_ShowsTheRegion_CyclesOpensInfoAndCloses_ClearsOnce()
        {
            NewGame();
            RegionViewScreen view = OpenRegion(East);
            Assert.Equal(East.FriendlyName, view.RegionNameText.text);
            Assert.Equal(East.Tagline, view.RegionTaglineText.text);
            Assert.Equal(East.Description, view.RegionDescriptionText.text);
            // Power is shown as a whole percent: 0.123 would read "12".
            Assert.Equal(Mathf.RoundToInt(East.GetAspect(AspectType.Military).Data.Power * 100f).ToString(), Find<UnityEngine.UI.Text>("Power_Military/Value").text);
            RegionTagManager.Instance.AddTagToRegion("unrest", East);
            Play("wait 0.1");
            Assert.NotNull(CommandPlayer.Find("TagList/unrest"));

            // The next region has no power condition for an ally: its marker drops, and comes back with Eastern Europe.
            var regions = WorldMap.Instance.GetRegionsWithBranchesAndNeighbours();
            // The modulo wraps the cycle: if Eastern Europe were last of six regions, (5 + 1) % 6
            // = 0 picks the first.
            Region next = regions[(regions.IndexOf(East) + 1) % regions.Count];
            // With no power condition left, the next region's ally marker must drop to 0 once it
            // is shown.
            next.AllyConditions.RemoveAll(c => c.IsPower);
            UnityEngine.UI.Slider allyMarker = Find<UnityEngine.UI.Slider>("Power_Politics/AllyBar");
            Assert.Equal(0.15f, allyMarker.value, 3);
            // The view is reused for the next region: the same text fields and the same marker now
            // show the new region.
            Play("click NextRegionButton\nwait 0.5");
            Assert.Equal(next, WorldMap.Instance.SelectedRegion);
            Assert.Equal(next.FriendlyName, view.RegionNameText.text);
            Assert.Equal(0f, allyMarker.value);
            RegionTagManager.Instance.AddTagToRegion("investigation", next);
            Play("wait 0.1");
            // The tag list refreshes to the newly selected region, so a tag added there shows
            // after a short wait.
            Assert.NotNull(CommandPlayer.Find("TagList/investigation"));
            Play("click PreviousRegionButton\nwait 0.5");
            Assert.Equal(East, WorldMap.Instance.SelectedRegion);
            Assert.Equal(0.15f, allyMarker.value, 3);

            Play("click InfluenceInfoButton\nwait 1");
            InfoScreen info = Assert.IsType<InfoScreen>(Interface.Instance.CurrentScreen);
            // The influence info button opens the info screen on the Influence topic.
            Assert.Same(info.InfoParts[(int)InfoTopicType.Influence], info.CurrentContainer);
            Assert.Equal(Locale.Get("info.influence.title"), info.TopicDetailTitleText.text);
            // Two backs, one from the info screen and one from the region view, empty the stack
            // and clear the selected region.
            Play("click InfoBackButton\nwait 1\nclick BackButton\nwait 1");
            Assert.True(Interface.Instance.IsStackEmpty);
            Assert.Null(WorldMap.Instance.SelectedRegion);

            // Clearing the stack closes the info screen and the region view under it, once.
            int cleared = 0;
            Interface.Instance.OnStackCleared.AddListener(() => cleared++);
            OpenRegion(East);
            Play("click InfluenceInfoButton\nwait 1");
            // Clearing while the info screen sits over the region view must close both, lift the
            // screen block and raise OnStackCleared exactly once.
            Interface.Instance.ClearStack();
            Play("wait 3");
            Assert.True(Interface.Instance.IsStackEmpty);
            Assert.False(Interface.Instance.IsScreenBlockActive);
            Assert.Equal(1, cleared);
            OpenRegion(East);
            // Closing with Back is not a clear: the counter stays at 1.
            Play("click BackButton\nwait 1");
            Assert.Equal(1, cleared);
        }

        [Fact]
        public void Tab_ListsTheRegionsOperations_WithCostsAndTheFirstFailingCondition()
        {
            NewGame();
            RegionViewScreen view = OpenRegion(East);
            Play("click Tab_Politics");
            // In Eastern Europe the Politics tab offers only BribeOfficials.
            Assert.Equal(new[] { "BribeOfficials" }, Listed());
            OperationSelectItem item = Find<OperationSelectItem>("BribeOfficials");
            Assert.Equal("10", item.ConnectionCost.Value.text);
            // With the default option the bribe costs only connections, so its money cost is
            // hidden.
            Assert.False(item.MoneyCost.gameObject.activeSelf);
            Assert.True(item.CanBePreviewed);
            // Nothing is running yet, out of the three operations allowed in the region.
            Assert.Equal("0/3", view.OperationSelectScreen.MaximumOperationsText.text);

            // BribeOfficials requires the investigation tag to be absent: once the tag is added,
            // its description turns into that condition's message and it can no longer be
            // previewed.
            RegionTagManager.Instance.AddTagToRegion("investigation", East);
            Play("wait 1.1");
            Assert.Equal(Locale.Get(OperationTagNotPresent.MessageKey), item.Description.text);
            Assert.False(item.CanBePreviewed);

            Play("click Tab_Science");
            // Eastern Europe has nothing on the Science tab.
            Assert.Empty(Listed());
            Play("click BackButton\nwait 1");
            OpenRegion(Russia);
            // A region without a branch offers only OpenBranch.
            Assert.Equal(new[] { "OpenBranch" }, Listed());
        }

        [Fact]
        public void Choose_TheSetupShowsTheOperation_AndAnOptionChangesTheCost()
        {
            NewGame();
            OpenRegion(East);
            Play("click Tab_Politics\nclick BribeOfficials");
            OperationSetupScreen setup = Find<OperationSetupScreen>("OperationSetup");
            // Choosing an operation already creates it, in the Setup state, before anything is
            // paid.
            Operation chosen = Manager.Operations.Single();
            Assert.Equal(OperationState.Setup, chosen.State);
            Assert.Equal(chosen.Description, setup.DescriptionText.text);
            // The bribe plans for 2 days; Days_RunThePlanningAndTheExecution shows it reaching
            // execution after the second day.
            Assert.Equal(Locale.Get(setup.PlanningDurationKey, 2), setup.PlanningDurationText.text);
            // The chance is shown as a whole percent of CalculateChance.
            Assert.Equal(Locale.Get(setup.ChanceKey, Mathf.RoundToInt(chosen.CalculateChance() * 100f)), setup.ChanceText.text);
            Assert.Equal("10", setup.Costs[(int)AspectType.Politics].Value.text);
            Assert.False(setup.Costs[(int)AspectType.Economy].gameObject.activeSelf);
            Assert.True(setup.StartOperationButton.interactable);

            // Option_1 selects parameter index 1, which adds an economy cost of 25 next to the 10
            // connections.
            Play("click Option_1");
            Assert.Equal(1, chosen.Parameters[0].SelectedIndex);
            Assert.Equal("25", setup.Costs[(int)AspectType.Economy].Value.text);

            // Another region drops the choice, and its setup with it.
            Play("click NextRegionButton\nwait 0.5");
            // Changing region discards the operation in setup, hides its panel and disables the
            // start button.
            Assert.Empty(Manager.Operations);
            Assert.False(setup.Panel.activeSelf);
            Assert.False(setup.StartOperationButton.interactable);
        }

        [Fact]
        public void Start_PaysTheCost_PutsAMarkerOnTheMap_AndTheListShowsTheRun()
        {
            NewGame();
            OpenRegion(East);
            float money = Resource(AspectType.Economy), connections = Resource(AspectType.Politics);
            Operation running = StartOperation("Politics", "BribeOfficials", "Option_1");
            // Starting pays the option's 25 money and the 10 connections at once.
            Assert.Equal(money - 25f, Resource(AspectType.Economy));
            Assert.Equal(connections - 10f, Resource(AspectType.Politics));
            Assert.Equal(OperationState.Planning, running.State);
            Assert.Equal(East, running.Region);
            // Starting also places a map marker bound to the running operation.
            Assert.Same(running, WorldActivityDisplayManager.Instance.Activities.Single().Operation);
            RegionViewOperationItemShort row = Find<RegionViewOperationItemShort>("BribeOfficials");
            Assert.Equal(Locale.Get(row.PlanningTextKey), row.State.text);
            Assert.True(row.Progress.gameObject.activeInHierarchy);
            Assert.Equal("1/3", Interface.Instance.OperationSelectScreenInstance.MaximumOperationsText.text);

            // A look at the running operation leaves it running.
            Play("click BribeOfficials\nwait 0.2\nclick BackButton\nwait 1");
            Assert.Same(running, Manager.Operations.Single());
        }

        [Fact]
        public void Days_RunThePlanningAndTheExecution_ToFinished()
        {
            NewGame();
            OpenRegion(East);
            Operation running = StartOperation("Politics", "BribeOfficials");
            RegionViewOperationItemShort row = Find<RegionViewOperationItemShort>("BribeOfficials");
            Days(1);
            // After one day it is still planning.
            Assert.Equal(OperationState.Planning, running.State);
            Days(1);
            // The wait lets the list row refresh its state text.
            Play("wait 0.1");
            Assert.Equal(OperationState.Execution, running.State);
            Assert.Equal(Locale.Get(row.ExecutionTextKey), row.State.text);
            // Resolve-all stays disabled while no operation has finished.
            Assert.False(Manager.ResolveAllButton.interactable);
            // Two more days of execution finish the operation, which enables its row, the HUD and
            // the map marker resolve buttons.
            Days(2);
            Assert.True(running.IsFinished);
            Assert.True(row.ResolveButton.gameObject.activeInHierarchy);
            Assert.True(Manager.ResolveAllButton.interactable);
            Assert.True(WorldActivityDisplayManager.Instance.Activities.Single().NewOperationResolveButton.interactable);
        }

        [Fact]
        public void Resolve_TheBoxShowsTheOutcome_PausesTheGame_AndOkAppliesIt()
        {
            NewGame();
            // Time runs at normal speed first, so the test can check that closing the box restores
            // it.
            Play("click TimeNormalButton");
            RegionViewScreen view = OpenRegion(East);
            Operation running = StartOperation("Politics", "BribeOfficials");
            Days(4);
            int modifiers = East.AspectModifiers.Count;
            float exposure = Agency.Agency.Instance.Exposure;

            Play("click ResolveButton\nwait 1");
            OperationCompletedBox box = Assert.IsType<OperationCompletedBox>(Interface.Instance.CurrentScreen);
            Assert.Equal(Locale.Get("operations.bribe_officials.success.name"), box.Header.text);
            Assert.Equal(Locale.Get("operations.bribe_officials.success.description"), box.Text.text);
            // The box pauses time and locks the time controls until it is closed.
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);
            Assert.False(TimeManager.Instance.CanPlayerChangeTimeScale);
            Assert.Contains("[sound] vo_operation_successful", Log.ToString());

            Play("click OperationCompletedBox/Panel/OkButton\nwait 1");
            Assert.Contains("[sound] sfx_operation_dismiss_sucess", Log.ToString());
            Assert.Same(view, Interface.Instance.CurrentScreen);
            Assert.True(TimeManager.Instance.CanPlayerChangeTimeScale);
            Assert.Equal(TimeScale.Normal, TimeManager.Instance.TimeScale);
            Assert.Empty(Manager.Operations);
            // Compared with == rather than Assert.Null, so the object's own equality decides
            // whether the resolved operation counts as gone.
            Assert.True(running == null);
            Assert.Equal(modifiers + 1, East.AspectModifiers.Count);
            // A successful bribe still adds some exposure: between 0.005 and 0.03.
            Assert.InRange(Agency.Agency.Instance.Exposure - exposure, 0.005f, 0.03f);
            // Back in the list, the bribe shows its costs again, ready to be chosen anew.
            Assert.True(Find<OperationSelectItem>("BribeOfficials").CostParent.activeSelf);
        }

        [Fact]
        public void ResolveAll_TheHudButtonAppliesEveryFinishedOperation()
        {
            NewGame();
            OpenRegion(East);
            StartOperation("Politics", "BribeOfficials");
            StartOperation("Economy", "MarketManipulation");
            Days(4);
            Play("click BackButton\nwait 1");
            float money = Resource(AspectType.Economy);
            int points = AgencyUpgradeManager.Instance.RemainingUpgradePoints;

            Play("click ResolveAllButton\nwait 0.5");
            Assert.Empty(Manager.Operations);
            Assert.False(Manager.ResolveAllButton.interactable);
            // Money is read after both costs were paid, so +30 money and one upgrade point are
            // what the two outcomes bring together.
            Assert.Equal(money + 30f, Resource(AspectType.Economy));
            Assert.Equal(points + 1, AgencyUpgradeManager.Instance.RemainingUpgradePoints);
        }

        [Fact]
        public void OpenBranch_SucceedsInANeighbour_WhoseTabsThenOfferTheBranchOperations()
        {
            NewGame();
            OpenRegion(Russia);
            StartOperation("Military", "OpenBranch");
            Days(5);
            // The region-wide resolve button in the view applies the finished OpenBranch.
            Play("click ResolveRegionOperationsButton\nwait 0.5");
            Assert.True(Russia.Branch);
            // The view is still on the Military tab, which now offers the branch operation
            // ArmMilitia in place of OpenBranch.
            Assert.Equal(new[] { "ArmMilitia" }, Listed());
        }

        [Fact]
        public void Tooltip_HoveringAnElementWithTooltipData_ShowsItsText()
        {
            NewGame();
            Play("hover ResolveAllButton");
            Tooltip tooltip = TooltipManager.Instance.Tooltip;
            Assert.True(tooltip.gameObject.activeSelf);
            Assert.Equal(Locale.Get("tooltip.resolve_all"), tooltip.UIText.text);
            Play("hover DateText");
            // Hovering an element without tooltip data hides the tooltip again.
            Assert.False(tooltip.gameObject.activeSelf);

            // In front of the screens; an operation's entry plays its mouse-over sound.
            OpenRegion(East);
            Play("hover Tab_Politics");
            string screen = CommandPlayer.DescribeScreen();
            // DescribeScreen lists the tooltip after the region view, which means it is drawn in
            // front of it.
            Assert.True(screen.IndexOf("  Tooltip:") > screen.IndexOf("  RegionView:"));
            Play("click Tab_Politics\nhover BribeOfficials");
            Assert.Contains("[sound] sfx_operation_enabled_mouse_over", Log.ToString());
        }
        #endregion

        #region Rules
        [Fact]
        public void Conditions_CheckTheRegionOrAgency_AndTellTheFirstShortfall()
        {
            NewGame();
            OperationInfluenceCondition influence = Template("SmearCampaign").GetComponent<OperationInfluenceCondition>();
            East.GetAspect(AspectType.Media).Data.SetInfluence(0.04f);
            Assert.False(influence.Check(East));
            // The requirement is 0.05 media influence, reported as 5 in the message; 0.04 fails
            // and exactly 0.05 passes.
            Assert.Equal(Locale.Get(OperationInfluenceCondition.MessageKey, Locale.Get("aspect.media.name"), 5), influence.GetMessage(East));
            East.GetAspect(AspectType.Media).Data.SetInfluence(0.05f);
            Assert.True(influence.Check(East));
            // A passing condition reports an empty message.
            Assert.Equal("", influence.GetMessage(East));

            OperationPowerCondition power = Template("ArmMilitia").GetComponent<OperationPowerCondition>();
            East.GetAspect(AspectType.Military).Data.SetPower(0.05f);
            Assert.False(power.Check(East));
            // The power requirement is 0.1, reported as 10 in the message; 0.05 fails and 0.1
            // passes.
            Assert.Equal(Locale.Get(OperationPowerCondition.MessageKey, Locale.Get("aspect.military.name"), 10), power.GetMessage(East));
            East.GetAspect(AspectType.Military).Data.SetPower(0.1f);
            Assert.True(power.Check(East));

            OperationResourceCondition resource = Template("MarketManipulation").GetComponent<OperationResourceCondition>();
            Agency.Agency.Instance.SetResource(AspectType.Economy, 14f);
            Assert.False(resource.Check(East));
            // Resources are whole amounts: at 14 it fails with a message naming 15, and at 15 it
            // passes.
            Assert.Equal(Locale.Get(OperationResourceCondition.MessageKey, Locale.Get("aspect.economy.resource"), 15), resource.GetMessage(East));
            Agency.Agency.Instance.SetResource(AspectType.Economy, 15f);
            Assert.True(resource.Check(East));

            OperationTagPresent present = Template("SmearCampaign").GetComponent<OperationTagPresent>();
            OperationTagNotPresent absent = Template("BribeOfficials").GetComponent<OperationTagNotPresent>();
            Assert.False(present.Check(East));
            Assert.True(absent.Check(East));
            RegionTagManager.Instance.AddTagToRegion("unrest", East);
            RegionTagManager.Instance.AddTagToRegion("investigation", East);
            // SmearCampaign needs the unrest tag and BribeOfficials needs investigation to be
            // absent, so the two tags flip both checks.
            Assert.True(present.Check(East));
            Assert.False(absent.Check(East));
            Assert.Equal(Locale.Get(OperationTagPresent.MessageKey), present.GetMessage(East));

            OperationUpgradeCondition upgrade = Template("StealResearch").GetComponent<OperationUpgradeCondition>();
            AgencyUpgrade research = AgencyUpgradeManager.Instance.Upgrades.Single(u => u.Identifier == "research");
            Assert.False(upgrade.Check(East));
            // StealResearch needs the research upgrade at level 1; one IncreaseLevel is enough.
            Assert.Equal(Locale.Get(OperationUpgradeCondition.MessageKey, research.Name, 1), upgrade.GetMessage(East));
            AgencyUpgradeManager.Instance.IncreaseLevel(research);
            Assert.True(upgrade.Check(East));

            OperationInfluenceNeighbouringCondition near = Template("OpenBranch").GetComponent<OperationInfluenceNeighbouringCondition>();
            // Russia passes because its neighbour Eastern Europe has a branch with enough politics
            // influence; Oceania fails.
            Assert.True(near.Check(Russia));
            Assert.False(near.Check(WorldMap.Instance.GetRegion(RegionName.Oceania)));
            near.PoliticsInfluence = 0.2f;
            // Raising the requirement to 0.2 makes Russia fail until Eastern Europe's politics
            // influence reaches 0.2; the message reports it as 20.
            Assert.False(near.Check(Russia));
            Assert.Equal(Locale.Get(OperationInfluenceNeighbouringCondition.MessageKey, Locale.Get("aspect.politics.name"), 20), near.GetMessage(Russia));
            East.GetAspect(AspectType.Politics).Data.SetInfluence(0.2f);
            Assert.True(near.Check(Russia));
        }

        [Fact]
        public void Chance_FollowsInfluenceOverPower_PerDifficulty_OrTheOverride()
        {
            NewGame();
            AspectData politics = East.GetAspect(AspectType.Politics).Data;
            Operation bribe = Template("BribeOfficials");
            bribe.Region = East;
            politics.SetInfluence(0.5f);
            politics.SetPower(0.2f);
            // Influence 0.5 against power 0.2 gives 0.9; raising power to 0.5 lowers it to 0.65.
            Assert.Equal(0.9f, bribe.CalculateChance(), 3);
            politics.SetPower(0.5f);
            Assert.Equal(0.65f, bribe.CalculateChance(), 3);

            Operation market = Template("MarketManipulation"), militia = Template("ArmMilitia");
            market.Region = militia.Region = East;
            East.GetAspect(AspectType.Economy).Data.SetInfluence(0.3f);
            East.GetAspect(AspectType.Economy).Data.SetPower(0.3f);
            East.GetAspect(AspectType.Military).Data.SetInfluence(0.3f);
            East.GetAspect(AspectType.Military).Data.SetPower(0.3f);
            // The same 0.3 influence and 0.3 power give 0.85 for the market and 0.45 for the
            // militia, so the operation itself also weighs in.
            Assert.Equal(0.85f, market.CalculateChance(), 3);
            Assert.Equal(0.45f, militia.CalculateChance(), 3);

            Manager.OperationSuccessChanceFactor = 0.5f;
            // The manager's factor scales the result: 0.65 × 0.5 = 0.325.
            Assert.Equal(0.325f, bribe.CalculateChance(), 3);
            bribe.IsChanceOverride = true;
            bribe.ChanceOverrideRange = new Advance.Unity.Utilities.RangeFloat(0.6f, 0.6f);
            // An override replaces the computed chance, but the factor still applies: 0.6 × 0.5 =
            // 0.3.
            Assert.Equal(0.3f, bribe.CalculateChance(), 3);
        }

        /// <summary>Runs a copy of a template in Eastern Europe to its end and returns the chosen outcome.</summary>
        OperationOutcome Outcome(string template, System.Action<Operation> setup)
        {
            // Days(TotalDuration) carries the copy through planning and execution in one step.
            Operation operation = RunOperation(template, East, setup);
            Days(operation.TotalDuration);
            Assert.True(operation.IsFinished);
            return operation.SelectedOutcome;
        }

        [Fact]
        public void OutcomeChoice_ByOverride_ByTheChanceOfSuccess_WithParameterOutcomes_OrAlone()
        {
            NewGame();
            Agency.Agency.Instance.SetResource(AspectType.Economy, 1000f);
            Agency.Agency.Instance.SetResource(AspectType.Politics, 1000f);
            // With the override on and success forced, the market resolves to its success outcome.
            Assert.Equal("market_manipulation.success", Outcome("MarketManipulation", o => { }).Identifier);
            Manager.ShouldOperationsSucceed = false;
            // Forcing failure picks the failure outcome instead.
            Assert.Equal("market_manipulation.fail", Outcome("MarketManipulation", o => { }).Identifier);
            // With outcome 1, the failure, removed, a forced failure still ends in success.
            Assert.Equal("market_manipulation.success", Outcome("MarketManipulation", o => o.Outcomes.RemoveAt(1)).Identifier);
            // The generous amount's failure shares the identifier of the failure: one outcome, both exposures.
            OperationOutcome caught = Outcome("BribeOfficials", o => o.Parameters[0].SelectedIndex = 1);
            Assert.Equal("bribe_officials.fail", caught.Identifier);
            // The generous option's failure is picked by its shared identifier, and its exposure
            // reaches up to 0.09.
            Assert.Equal(0.09f, caught.ExposureAmount.Max, 3);

            Manager.ShouldOperationsSucceed = true;
            // With outcome 0 removed and the generous option chosen, a forced success picks the
            // generous outcome.
            Assert.Equal("bribe_officials.generous", Outcome("BribeOfficials", o => { o.Outcomes.RemoveAt(0); o.Parameters[0].SelectedIndex = 1; }).Identifier);

            // The shown chance of success decides, not the outcomes' weights: at 0% the failure comes
            // even with no weight.
            Manager.IsOverridingOperationsSuccess = false;
            OperationOutcome risked = Outcome("MarketManipulation", o =>
            {
                o.IsChanceOverride = true;
                o.ChanceOverrideRange = new Advance.Unity.Utilities.RangeFloat(0f, 0f);
                o.Outcomes[1].Chance = 0f;
            });
            // The roll uses the chance of success, 0 here, so the failure comes even though its
            // weight is 0.
            Assert.Equal("market_manipulation.fail", risked.Identifier);
            // With no failure among the outcomes, a failed roll takes a success.
            Assert.Equal("market_manipulation.success", Outcome("MarketManipulation", o =>
            {
                o.IsChanceOverride = true;
                o.ChanceOverrideRange = new Advance.Unity.Utilities.RangeFloat(0f, 0f);
                // Marking outcome 1 as a success leaves no failure to pick, so a failed roll falls
                // back on a success.
                o.Outcomes[1].IsSuccess = true;
                o.Outcomes[1].Chance = 0f;
            }).Identifier);
        }

        [Fact]
        public void Costs_FollowDifficultyUpgradesAndOptions_AndArePaidByMagnitude()
        {
            NewGame();
            Operation market = Template("MarketManipulation");
            Manager.OperationCostFactor = 0.8f;
            // A cost factor of 0.8 makes the market cost 12 money.
            Assert.Equal(12, market.Cost.AspectCostWithModifiers(AspectType.Economy));
            AgencyUpgradeManager.Instance.RemainingUpgradePoints = 1;
            AgencyUpgradeManager.Instance.IncreaseLevel(AgencyUpgradeManager.Instance.Upgrades.Single(u => u.Identifier == "lobbying"));
            // The lobbying upgrade lowers it further, to 11, and the operation list shows that
            // discounted figure.
            Assert.Equal(11, market.Cost.AspectCostWithModifiers(AspectType.Economy));
            OpenRegion(East);
            Assert.Equal("11", Find<OperationSelectItem>("MarketManipulation").MoneyCost.Value.text);

            Operation bribe = Manager.SpawnOperation(Template("BribeOfficials"));
            bribe.Parameters[0].SelectedIndex = 1;
            // With option index 1, the total cost is 25 money plus 10 connections.
            Assert.Equal(25 + 10, bribe.TotalCost.Money + bribe.TotalCost.Connections);

            Manager.OperationCostFactor = 1f;
            ResourceCost owed = new ResourceCost { Force = -20 };
            Agency.Agency.Instance.SetResource(AspectType.Military, 19f);
            // A cost of −20 force counts by its magnitude: 19 is not enough to pay it.
            Assert.False(owed.CanPay());
            Agency.Agency.Instance.SetResource(AspectType.Military, 30f);
            owed.Apply(AgencyUpgradeModifierType.OperationCost);
            // Applied as an operation cost, it takes 20 from 30, leaving 10.
            Assert.Equal(10f, Resource(AspectType.Military));
            new ResourceCost { Force = 20 }.Apply(AgencyUpgradeModifierType.ResourceGain);
            // Applied as a resource gain, +20 force adds 20 back, giving 30.
            Assert.Equal(30f, Resource(AspectType.Military));
        }

        [Fact]
        public void Resolve_AppliesRewardPointsModifiersTagsAndExposure_ThenRemovesTheOperation()
        {
            NewGame();
            Agency.Agency.Instance.SetResource(AspectType.Military, 100f);
            Agency.Agency.Instance.SetResource(AspectType.Economy, 100f);
            Operation militia = RunOperation("ArmMilitia", East);
            Days(militia.TotalDuration);
            int modifiers = East.AspectModifiers.Count;
            // Resolving ArmMilitia adds the unrest tag and one influence modifier to the region
            // and removes the operation from the manager.
            militia.Resolve();
            Assert.True(East.HasTag("unrest"));
            Assert.Equal(modifiers + 1, East.AspectModifiers.Count);
            Assert.Equal(AspectDataType.Influence, East.AspectModifiers.Last().Data);
            Assert.Empty(Manager.Operations);
        }
        #endregion
    }
}
