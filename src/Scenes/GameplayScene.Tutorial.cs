using System.Collections.Generic;
using Advance.Utilities.ShowableElement;
using Agenda.Timing;
using Agenda.Views.RegionView;
using Agenda.Views.Tutorial;
using Agenda.Views.Tutorial.Steps;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// The tutorial: the Tutorial's settings, the initial walkthrough, the one-off tips and the end menu.
    /// Each sequence is an object under the tutorial's StepSequences holder with its steps as inactive
    /// children in order; each step has a box sliding in from below with its text (and OK, where it
    /// advances on OK), a dimming background and highlight frames over what it points at.
    /// </summary>
    public partial class GameplayScene
    {
        static readonly Color TutorialBoxColor = new Color(0.08f, 0.12f, 0.1f, 0.95f);

        partial void BuildTutorial()
        {
            tutorial.MaxSequencesToFinish = 9;
            tutorial.TotalRegionOpeningCountForAllySequence = 3;
            // The thresholds are the first weapon point's influence and the first rebellion point's exposure.
            tutorial.ShouldAutoSetInfExpThreshold = true;
            tutorial.TutorialShutdownDelay = 0.5f;

            // The walkthrough, on the sequence object BuildCore made: the map, time, a region, an
            // operation from its choice to its report, and the upgrades.
            TutorialStepSequence s = tutorial.InitialSequence;
            s.SequenceID = 1;
            TutorialInstantShow welcome = Step<TutorialInstantShow>(s, "Welcome", TimeScale.Paused, true, true);
            welcome.Delay = 1f;
            Toggle stop = SceneKit.Toggle(welcome.Box.transform, "TutorialStopToggle", "", new Vector2(-180f, -50f), null);
            stop.gameObject.AddComponent<TutorialShowStandaloneToggle>().Toggle = stop;
            MenuScreens.Localize(stop.GetComponentInChildren<Text>(true), "tutorial.stop");
            Waiting(Step<TutorialPanning>(s, "Panning", TimeScale.Paused, false, true)).NumberOfMoves = 10;
            Waiting(Step<TutorialZooming>(s, "Zooming", TimeScale.Paused, false, true)).NumberOfZooms = 2;
            Step<TutorialTimeControls>(s, "TimeControls", TimeScale.NotSet, false, false, new Rect(-395f, 330f, 170f, 44f)).TimeScaleChanges = 2;
            // Its box sits at the top, off the regions below the branch that the step keeps shut.
            TutorialActiveRegion region = Step<TutorialActiveRegion>(s, "ActiveRegion", TimeScale.NotSet, false, false);
            ((RectTransform)region.Box.transform).anchoredPosition = new Vector2(0f, 240f);
            region.Box.GetComponent<ShowableElementPositionUI>().HiddenOffset = new Vector2(0f, 420f);
            TutorialRegionDesiredPower power = Step<TutorialRegionDesiredPower>(s, "DesiredPower", TimeScale.NotSet, true, true, new Rect(-420f, 130f, 400f, 150f));
            power.Pause = true;
            power.Delay = 0.5f;
            HideRegionParts(power, RegionViewPartType.OperationSetup, RegionViewPartType.OperationsList);
            HideRegionParts(Waiting(Step<TutorialOperationAspectTabSwitch>(s, "AspectTabs", TimeScale.NotSet, false, true, new Rect(140f, 320f, 650f, 36f))), RegionViewPartType.OperationSetup);
            Step<TutorialOperationSelect>(s, "OperationSelect", TimeScale.NotSet, false, false, new Rect(0f, -20f, 380f, 640f));
            Step<TutorialOperationStart>(s, "OperationStart", TimeScale.NotSet, false, false, new Rect(420f, -300f, 240f, 44f));
            Step<TutorialOperationProgressPart1>(s, "OperationProgress", TimeScale.Normal, false, true, new Rect(0f, -20f, 380f, 640f));
            Step<TutorialOperationProgressPart2>(s, "OperationOnMap", TimeScale.Paused, false, true);
            Step<TutorialOperationResolve>(s, "OperationResolve", TimeScale.Normal, false, false, new Rect(0f, -20f, 380f, 640f));
            Step<TutorialOperationReport>(s, "OperationReport", TimeScale.NotSet, false, false);
            Step<TutorialWorldView>(s, "WorldView", TimeScale.NotSet, false, false, new Rect(-550f, -320f, 120f, 40f));
            Step<TutorialUpgradeTree>(s, "UpgradeTree", TimeScale.NotSet, false, false, new Rect(540f, -260f, 180f, 44f));
            Step<TutorialSelectUpgrade>(s, "SelectUpgrade", TimeScale.NotSet, false, false, new Rect(-200f, 0f, 800f, 600f));
            Step<TutorialUpgradePurchase>(s, "UpgradePurchase", TimeScale.NotSet, false, false, new Rect(440f, -160f, 180f, 44f));
            Step<TutorialInstantShow>(s, "Done", TimeScale.Paused, true, true).ContinueTimeAfterClose = true;

            // The one-off tips.
            tutorial.FirstOperationResolveSequence = Tip(2, "FirstOperationResolve");
            tutorial.FirstAllySequence = Tip(16, "FirstAlly");
            tutorial.InfluenceThresholdSequence = Tip(3, "InfluenceThreshold");
            tutorial.ExposureThresholdSequence = Tip(4, "ExposureThreshold");
            tutorial.RegionViewSequence = Tip(5, "RegionView");
            HideRegionParts(tutorial.RegionViewSequence.Steps[0], RegionViewPartType.OperationSetup, RegionViewPartType.OperationsList);
            tutorial.NoBranchRegionSequence = Tip(6, "NoBranchRegion");
            tutorial.RegionXOpeningAllySequence = Tip(7, "RegionAlly");
            tutorial.OperationStartSequence = Tip(8, "OperationStart");
            tutorial.UpgradeViewOpenSequence = Tip(9, "UpgradeViewOpen");
            tutorial.UpgradeSelectedSequence = Tip(10, "UpgradeSelected");
            tutorial.UpgradePurchasedSequence = Tip(11, "UpgradePurchased");
            tutorial.OperationCannotBeStartedSequence = Tip(12, "OperationCannotBeStarted");
            tutorial.OperationChangedInfluenceSequence = Tip(13, "OperationChangedInfluence");
            tutorial.WarfareOrBreakdownSequence = Tip(14, "WarfareOrBreakdown");

            // The end menu: continue with the tips or finish the tutorial.
            TutorialStepSequence end = tutorial.TutorialEndSequence = Sequence(15, "TutorialEnd");
            TutorialInstantShow last = Step<TutorialInstantShow>(end, "TutorialEnd", TimeScale.Paused, true, false);
            last.ContinueTimeAfterClose = true;
            Button resume = MenuScreens.Button(last.Box.transform, "TutorialContinueButton", "tutorial.continue", new Vector2(-120f, -50f), new Vector2(200f, 40f));
            SceneKit.Wire(resume.onClick, tutorial.NextStep);
            Button finish = MenuScreens.Button(last.Box.transform, "TutorialFinishButton", "tutorial.finish", new Vector2(120f, -50f), new Vector2(200f, 40f));
            SceneKit.Wire(finish.onClick, tutorial.CloseAllTutorialSequences);
        }

        TutorialStepSequence Sequence(int id, string name)
        {
            TutorialStepSequence sequence = SceneKit.Add<TutorialStepSequence>(name + "Sequence", tutorial.StepSequenceParentObject.transform);
            sequence.SequenceID = id;
            return sequence;
        }

        /// <summary>A tip (key tutorial.{name}_tip): one step shown after a moment, pausing the game until its OK.</summary>
        TutorialStepSequence Tip(int id, string name)
        {
            TutorialStepSequence sequence = Sequence(id, name);
            TutorialInstantShow step = Step<TutorialInstantShow>(sequence, name + "Tip", TimeScale.Paused, true, true);
            step.Delay = 0.5f;
            step.ContinueTimeAfterClose = true;
            return sequence;
        }

        /// <summary>
        /// A step of type T, inactive, added to the sequence; its text key is tutorial.{name in snake case}.
        /// The background blocks clicks on the map only when blocking; the highlights frame the given
        /// rectangles (centre and size); the OK button, when there is one, calls Tutorial.NextStep.
        /// </summary>
        T Step<T>(TutorialStepSequence sequence, string name, TimeScale time, bool blocking, bool ok, params Rect[] highlights) where T : TutorialStep
        {
            RectTransform root = SceneKit.Stretch(name, sequence.transform);
            root.gameObject.SetActive(false);
            T step = root.gameObject.AddComponent<T>();
            step.ShowTimeScale = time;
            step.DefaultMessageKey = "tutorial." + SnakeCase(name);
            step.BackgroundsParent = SceneKit.Stretch("Backgrounds", root).gameObject;
            SceneKit.Image(step.BackgroundsParent.transform, "Background", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0.3f)).raycastTarget = blocking;
            step.HighlightsParent = SceneKit.Stretch("Highlights", root).gameObject;
            foreach (Rect r in highlights)
            {
                SceneKit.Image(step.HighlightsParent.transform, "Highlight Image", r.position, r.size, new Color(1f, 0.85f, 0.2f, 0.35f)).raycastTarget = false;
            }
            Image box = SceneKit.Image(root, "TutorialBox", new Vector2(0f, -240f), new Vector2(640f, 160f), TutorialBoxColor);
            ShowableElementPositionUI slide = box.gameObject.AddComponent<ShowableElementPositionUI>();
            slide.HiddenOffset = new Vector2(0f, -420f);
            slide.Duration = 0.3f;
            step.Box = box.gameObject;
            step.Text = SceneKit.Text(box.transform, "TutorialText", "", new Vector2(0f, 25f), new Vector2(600f, 100f));
            if (ok)
            {
                step.OkButton = MenuScreens.Button(box.transform, "TutorialOkButton", "tutorial.ok", new Vector2(230f, -50f), new Vector2(140f, 40f));
                SceneKit.Wire(step.OkButton.onClick, tutorial.NextStep);
            }
            sequence.Steps.Add(step);
            return step;
        }

        /// <summary>A step whose OK opens only once the player has done what it asks: OK starts disabled, with a flash.</summary>
        static T Waiting<T>(T step) where T : TutorialStep
        {
            step.OkButton.interactable = false;
            step.ButtonFlashingImage = SceneKit.Image(step.OkButton.transform, "Flash", Vector2.zero, new Vector2(150f, 50f), new Color(1f, 0.85f, 0.2f, 0.5f)).gameObject;
            step.ButtonFlashingImage.GetComponent<Image>().raycastTarget = false;
            step.ButtonFlashingImage.SetActive(false);
            return step;
        }

        /// <summary>The region view parts hidden while this step is on (it runs only while the region view is open).</summary>
        static void HideRegionParts(TutorialStep step, params RegionViewPartType[] parts)
        {
            step.gameObject.AddComponent<TutorialEnableRegionParts>().RegionViewPartTypesToDisable = new List<RegionViewPartType>(parts);
        }
    }
}
