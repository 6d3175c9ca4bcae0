/*
 * Checks the tutorial: the first walkthrough's steps, the one-off tip sequences that start on game
 * events, turning tips off and on, the end menu, and how completed sequences are saved and loaded.
 * Tut reads the tutorial singleton, and Current reads the active step of its active sequence.
 * NewGameTipsFromOptions starts a game without tips and then turns them on in the options, so each
 * test using it begins with tips on and no sequence running. RunOperation plays an operation from
 * the region view to resolution with its outcome forced. The tests assert which sequence is active
 * and which sequence identifiers GameplayCompletedStepSequences holds.
 */
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.RegionView;
using Agenda.Views.Tutorial;
using Agenda.Views.Tutorial.Steps;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Agenda.Tests
{
    /// <summary>The tutorial: the walkthrough, the one-off tips, turning them off and on, and their saving.</summary>
    public class TutorialTests : GameTest
    {
        static Tutorial Tut { get { return Tutorial.Instance; } }

        static TutorialStep Current
        {
            // Current dereferences CurrentlyActiveSequence, so it throws NullReferenceException
            // when no sequence is active; it is read only while one runs.
            get { return Tut.CurrentlyActiveSequence.Steps[Tut.CurrentlyActiveSequence.CurrentStep]; }
        }

        /// <summary>A new game without the tips, paused; then the options' gameplay tips turned on.</summary>
        void NewGameTipsFromOptions(GameplayDifficulty difficulty = GameplayDifficulty.Easy, AspectType aspect = AspectType.Economy)
        {
            BootToMainMenu();
            StartNewGame(difficulty, aspect);
            // Time is paused before the settings are opened; then the tips toggle, back and resume
            // leave the flag on with no sequence started yet.
            Play("click TimePausedButton\nclick SettingsButton\nwait 1\nclick OptionsButton\nwait 1\nclick GameplayTipsToggle\nclick OptionsScreen/Panel/BackButton\nwait 1\nclick ResumeButton\nwait 1");
            Assert.True(GameLogic.Instance.IsShowingTutorial);
            Assert.Null(Tut.CurrentlyActiveSequence);
        }

        [Fact]
        public void Walkthrough_FirstStepsAdvanceOnTheirEvents()
        {
            BootToMainMenu();
            // With tips on and the intro left open, the walkthrough is already on its first
            // instant step while time is paused.
            StartNewGame(GameplayDifficulty.Easy, AspectType.Economy, tips: true, closeIntro: false);
            Assert.Same(Tut.InitialSequence, Tut.CurrentlyActiveSequence);
            Assert.IsType<TutorialInstantShow>(Current);
            Assert.Contains("\"Welcome to the agency, Director.", CommandPlayer.DescribeScreen());
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);

            Play("click IntroBox/Panel/OkButton\nwait 1\nclick TutorialOkButton\nwait 0.5");
            Assert.IsType<TutorialPanning>(Current);
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);
            Assert.False(Interactable("TutorialOkButton"));
            // Holding D for 0.2 seconds is not enough panning to enable OK; another 0.3 seconds,
            // 0.5 in total, is.
            Play("hold D 0.2\nwait 0.2");
            Assert.False(Interactable("TutorialOkButton"));
            Play("hold D 0.3\nwait 0.2");
            Assert.True(Interactable("TutorialOkButton"));

            Play("click TutorialOkButton\nwait 0.5");
            Assert.IsType<TutorialZooming>(Current);
            // Two scroll steps leave OK disabled; the third enables it.
            Play("scroll 1\nscroll 1\nwait 0.2");
            Assert.False(Interactable("TutorialOkButton"));
            Play("scroll 1\nwait 0.2\nclick TutorialOkButton\nwait 0.5");

            Assert.IsType<TutorialTimeControls>(Current);
            Assert.Contains("\"Time is stopped.", CommandPlayer.DescribeScreen());
            // Normal speed alone does not advance the time-controls step; after the fast button
            // and pause, the step has moved on.
            Play("click TimeNormalButton");
            Assert.IsType<TutorialTimeControls>(Current);
            Play("click TimeFastButton\nwait 0.5\nclick TimePausedButton");

            // Only the branch region opens, through the step's backgrounds.
            Assert.IsType<TutorialActiveRegion>(Current);
            // Central America opens nothing and the stack stays empty; North America opens a
            // region view and moves the walkthrough on.
            Play("clickat CentralAmerica\nwait 1");
            Assert.True(Interface.Instance.IsStackEmpty);
            Play("clickat NorthAmerica\nwait 1.5");
            RegionViewScreen view = Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
            Assert.IsType<TutorialRegionDesiredPower>(Current);
            Assert.Equal(TimeScale.Paused, TimeManager.Instance.TimeScale);
            // The operations list stays hidden during the desired-power step and appears once it
            // is confirmed.
            Assert.False(view.RegionPartsPerType[(int)RegionViewPartType.OperationsList].activeSelf);

            Play("click TutorialOkButton\nwait 1");
            Assert.IsType<TutorialOperationAspectTabSwitch>(Current);
            Assert.True(view.RegionPartsPerType[(int)RegionViewPartType.OperationsList].activeSelf);
            Assert.False(view.RegionPartsPerType[(int)RegionViewPartType.OperationSetup].activeSelf);
            // Four tab clicks, Politics twice, leave OK disabled; one more on Media enables it,
            // and the next step shows the operation setup.
            Play("click Tab_Politics\nclick Tab_Military\nclick Tab_Science\nclick Tab_Politics");
            Assert.False(Interactable("TutorialOkButton"));
            Play("click Tab_Media\nclick TutorialOkButton\nwait 1");
            Assert.IsType<TutorialOperationSelect>(Current);
            Assert.True(view.RegionPartsPerType[(int)RegionViewPartType.OperationSetup].activeSelf);
        }

        [Fact]
        public void StopToggle_TurnsTheTipsOff_TheOptionsTurnThemOn_AndATipStartsOnce()
        {
            BootToMainMenu();
            StartNewGame(GameplayDifficulty.Easy, AspectType.Economy, tips: true);
            // Ticking the stop toggle before OK ends the tips: the flag is off, sequence 1 is
            // recorded as completed and the step parent object is deactivated.
            Play("click TutorialStopToggle\nclick TutorialOkButton\nwait 1");
            Assert.False(GameLogic.Instance.IsShowingTutorial);
            Assert.Null(Tut.CurrentlyActiveSequence);
            Assert.Contains(1, Tut.GameplayCompletedStepSequences);
            Assert.False(Tut.StepSequenceParentObject.activeSelf);
            // With tips off, opening the region starts no sequence.
            Play("click TimePausedButton\nclickat NorthAmerica\nwait 1.5");
            Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Null(Tut.CurrentlyActiveSequence);

            Play("click BackButton\nwait 1.5\nclick SettingsButton\nwait 1\nclick OptionsButton\nwait 1");
            // The options screen reflects the stop toggle: the tips toggle is off.
            Assert.False(Find<Toggle>("GameplayTipsToggle").isOn);
            // Turning the toggle back on lets the region-view sequence start on the next region
            // visit.
            Play("click GameplayTipsToggle\nclick OptionsScreen/Panel/BackButton\nwait 1\nclick ResumeButton\nwait 1\nclickat NorthAmerica\nwait 1.5");
            Assert.True(GameLogic.Instance.IsShowingTutorial);
            Assert.Same(Tut.RegionViewSequence, Tut.CurrentlyActiveSequence);
            Assert.Contains("\"A region with our branch:", CommandPlayer.DescribeScreen());

            // After its OK, a second visit to the same region starts nothing;
            // GameplayCompletedStepSequences then holds 1 and 5, in that order.
            Play("click TutorialOkButton\nwait 1\nclick BackButton\nwait 1.5\nclickat NorthAmerica\nwait 1.5");
            Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Null(Tut.CurrentlyActiveSequence);
            Assert.Equal(new[] { 1, 5 }, Tut.GameplayCompletedStepSequences);
        }

        [Fact]
        public void CompletedSequences_SurviveASaveAndLoad()
        {
            NewGameTipsFromOptions();
            // Only the region-view sequence is completed before saving; the save and load follow.
            Play("clickat NorthAmerica\nwait 1.5\nclick TutorialOkButton\nwait 1\nclick BackButton\nwait 1.5");
            Play("click SettingsButton\nwait 1\nclick SaveGameButton\nwait 1\nclick Empty Save Slot #1\nwait 1");
            Play("click SettingsButton\nwait 1\nclick LoadGameButton\nwait 1\nclick LoadButton(Clone)\nwait 3\nclick TimePausedButton");

            // After the load the list holds exactly 5, and the step parent is active because tips
            // are on.
            Assert.Equal(new[] { 5 }, Tut.GameplayCompletedStepSequences);
            Assert.True(Tut.StepSequenceParentObject.activeSelf);
            Play("clickat NorthAmerica\nwait 1.5");
            Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
            Assert.Null(Tut.CurrentlyActiveSequence);
            // The tips not yet seen still start.
            Play("click BackButton\nwait 1.5\nclickat CentralAmerica\nwait 1.5");
            // Central America has not been visited yet, so its no-branch sequence starts.
            Assert.Same(Tut.NoBranchRegionSequence, Tut.CurrentlyActiveSequence);
        }

        [Theory]
        [InlineData("TutorialContinueButton", true)]
        [InlineData("TutorialFinishButton", false)]
        public void NinthFinishedSequence_OpensTheEndMenu_WhichKeepsTheTipsComingOrEndsTheTutorial(string button, bool continues)
        {
            NewGameTipsFromOptions();
            // With the count set to 8, confirming the region-view sequence finishes the ninth,
            // which opens the end sequence.
            Tut.CurrentSequencesFinished = 8;
            Play("clickat NorthAmerica\nwait 1.5\nclick TutorialOkButton\nwait 1");
            Assert.Same(Tut.TutorialEndSequence, Tut.CurrentlyActiveSequence);
            Assert.Contains("[button TutorialFinishButton \"Finish the tutorial\"]", CommandPlayer.DescribeScreen());

            Play("click " + button + "\nwait 1");
            Assert.Null(Tut.CurrentlyActiveSequence);
            // Continue records the end sequence's identifier and keeps the step parent active, so
            // later tips still start; Finish records neither and no later tip starts.
            Assert.Equal(continues, Tut.GameplayCompletedStepSequences.Contains(Tut.TutorialEndSequence.SequenceID));
            Assert.Equal(continues, Tut.StepSequenceParentObject.activeSelf);
            Play("click BackButton\nwait 1.5\nclickat CentralAmerica\nwait 1.5");
            Assert.IsType<RegionViewScreen>(Interface.Instance.CurrentScreen);
            // In the Finish case the expected value is null, so no sequence may be active after
            // opening Central America.
            Assert.Equal(continues ? Tut.NoBranchRegionSequence : null, Tut.CurrentlyActiveSequence);
        }

        [Fact]
        public void ThresholdTip_StartsOnTheUpwardCrossing_Once_AllyTipOnTheFirstAlly()
        {
            NewGameTipsFromOptions();
            float threshold = Tut.ExposureThresholdForSequence;
            // The threshold is the first rebellion point's exposure value.
            Assert.Equal(Rebellion.RebellionManager.Instance.RebellionPoints[0].Exposure, threshold);
            // Setting Exposure directly is enough to start a sequence, with no day passing: half
            // the threshold starts nothing, reaching it starts the exposure sequence.
            Agency.Agency.Instance.Exposure = threshold * 0.5f;
            Assert.Null(Tut.CurrentlyActiveSequence);
            Agency.Agency.Instance.Exposure = threshold;
            Assert.Same(Tut.ExposureThresholdSequence, Tut.CurrentlyActiveSequence);

            Play("wait 1\nclick TutorialOkButton\nwait 1");
            Assert.Null(Tut.CurrentlyActiveSequence);
            // Dropping to zero and crossing again does not start it a second time.
            Agency.Agency.Instance.Exposure = 0f;
            Agency.Agency.Instance.Exposure = threshold;
            Assert.Null(Tut.CurrentlyActiveSequence);

            Region region = WorldMap.Instance.GetRegion(RegionName.NorthAmerica);
            // Influence 0.3 on the region's first profile aspect and Politics power 0.5 make North
            // America an ally after one day, which starts the first-ally sequence.
            region.GetAspect(region.Profiles[0]).Data.SetInfluence(0.3f);
            region.GetAspect(AspectType.Politics).Data.SetPower(0.5f);
            Days(1);
            Assert.True(region.IsAlly);
            Assert.Same(Tut.FirstAllySequence, Tut.CurrentlyActiveSequence);
            // The text appears on screen only after a second of play.
            Play("wait 1");
            Assert.Contains("\"A region has become our ally.", CommandPlayer.DescribeScreen());
        }

        [Fact]
        public void CannotBeStartedTip_WaitsForAnOperationThatCannotBePaid()
        {
            NewGameTipsFromOptions(GameplayDifficulty.Hard, AspectType.Politics);
            // Central America's region-view tip is confirmed first; with that done, opening the
            // bribe on Hard starts no sequence.
            Play("clickat CentralAmerica\nwait 1.5\nclick TutorialOkButton\nwait 1");
            Play("click Tab_Politics\nclick BribeOfficials\nwait 0.5");
            Assert.Null(Tut.CurrentlyActiveSequence);
            // Selecting market manipulation starts the cannot-be-started sequence, whose text is
            // then on screen.
            Play("click Tab_Economy\nclick MarketManipulation\nwait 1");
            Assert.Same(Tut.OperationCannotBeStartedSequence, Tut.CurrentlyActiveSequence);
            Assert.Contains("\"We cannot start this operation:", CommandPlayer.DescribeScreen());
        }

        /// <summary>From the map: opens the branch region, starts the operation with the given outcome, runs and resolves it.</summary>
        void RunOperation(string tab, string operation, bool succeed)
        {
            // The forced outcome stays in effect for every later operation until it is set again.
            OperationManager.Instance.IsOverridingOperationsSuccess = true;
            OperationManager.Instance.ShouldOperationsSucceed = succeed;
            Play("clickat CentralAmerica\nwait 1.5\nclick Tab_" + tab + "\nclick " + operation + "\nclick StartOperationButton\nwait 1");
            // A tip may start when the operation starts; it is confirmed so the back button
            // returns to the map.
            if (Tut.CurrentlyActiveSequence != null)
            {
                Play("click TutorialOkButton\nwait 1");
            }
            // Two seconds at fast speed let the operation run until ResolveAllButton can resolve
            // it.
            Play("click BackButton\nwait 1.5\nclick TimeFastButton\nwait 2\nclick ResolveAllButton\nwait 1");
        }

        [Fact]
        public void InfluenceTip_WaitsForAnOutcomeThatChangesInfluence()
        {
            NewGameTipsFromOptions(GameplayDifficulty.Easy, AspectType.Politics);
            // Central America's region-view tip is confirmed first so later visits in RunOperation
            // open the region without it.
            Play("clickat CentralAmerica\nwait 1.5\nclick TutorialOkButton\nwait 1\nclick BackButton\nwait 1.5");
            int resolved = 0;
            // The listener counts resolutions, showing the second failed operation did resolve
            // even though no tip started.
            OperationManager.Instance.OnOperationResolved.AddListener((o, success) => resolved++);
            RunOperation("Economy", "MarketManipulation", false);
            // The first resolved operation, though it failed, starts the first-resolve sequence,
            // which is then confirmed.
            Assert.Same(Tut.FirstOperationResolveSequence, Tut.CurrentlyActiveSequence);
            Play("click TutorialOkButton\nwait 1");

            RunOperation("Economy", "MarketManipulation", false);
            Assert.Equal(2, resolved);
            // A second failure starts nothing; only the successful bribe starts the
            // influence-changed sequence.
            Assert.Null(Tut.CurrentlyActiveSequence);
            RunOperation("Politics", "BribeOfficials", true);
            Assert.Same(Tut.OperationChangedInfluenceSequence, Tut.CurrentlyActiveSequence);
        }
    }
}
