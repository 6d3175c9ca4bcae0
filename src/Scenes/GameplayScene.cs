using Advance.Unity.UI.Theme;
using Advance.Utilities.ShowableElement;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.Tutorial;
using Agenda.Views.WorldView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// Builds the gameplay scene. This file builds what every part shares (BuildCore); each other part
    /// of the game builds and configures its own managers, prefabs and data in its own file.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>The aspects' names in their phrase keys, in AspectType order.</summary>
        static readonly string[] AspectKeys = { "economy", "politics", "military", "science", "media" };

        /// <summary>Inactive holder of this scene's prefabs.</summary>
        Transform prefabs;

        /// <summary>The screen stack, on the interface canvas (its GraphicRaycaster is what WorldCamera reads).</summary>
        Interface ui;

        /// <summary>Full-screen root of the world view's HUD, on a canvas behind the interface.</summary>
        RectTransform hud;

        /// <summary>Parent of the manager objects.</summary>
        Transform managers;

        /// <summary>The tutorial, on its canvas, with the object of its first sequence; BuildTutorial fills the sequences.</summary>
        Tutorial tutorial;

        public void Build()
        {
            BuildCore();
            BuildWorld();
            BuildOperations();
            BuildUpgrades();
            BuildScreens();
            BuildTutorial();
        }

        partial void BuildWorld();
        partial void BuildOperations();
        partial void BuildUpgrades();
        partial void BuildScreens();
        partial void BuildTutorial();

        void BuildCore()
        {
            prefabs = SceneKit.PrefabHolder("Prefabs");
            managers = SceneKit.Obj("Managers").transform;
            SceneKit.EventSystem();
            MenuScreens.Sound();
            MenuScreens.Fade(true);

            // Time starts paused: GameLogic sets the player's speed once the new game or the save is set up.
            TimeManager time = SceneKit.Add<TimeManager>("TimeManager", managers);
            time.PlayerSpeedChoice = TimeScale.Normal;
            time.NormalTimeFactor = 1f;
            time.FastTimeFactor = 3f;
            time.SecondsPerDay = 1f;
            time.TimeScale = TimeScale.Paused;
            time.TimeFactor = 0f;

            SceneKit.Add<Agency.Agency>("Agency", managers);
            SceneKit.Add<GameplayStatistics>("GameplayStatistics", managers);
            DifficultySetupInvoker difficulty = SceneKit.Add<DifficultySetupInvoker>("DifficultySetupInvoker", managers);
            difficulty.DifficultyDataList = new List<DifficultyData> { Easy(), new DifficultyData { AllyDurationDays = 45, InfluencePoints = { 0.15f, 0.3f, 0.5f, 0.7f } }, Hard() };
            SceneKit.Add<UIThemeManager>("UIThemeManager", managers).Colors = new List<Color>
            {
                new Color(0.95f, 0.75f, 0.2f), new Color(0.3f, 0.5f, 1f), new Color(0.85f, 0.25f, 0.2f),
                new Color(0.3f, 0.85f, 0.5f), new Color(0.7f, 0.4f, 0.9f), new Color(0.2f, 0.9f, 0.3f), new Color(0.95f, 0.25f, 0.25f)
            };

            // The interface: the screen stack with its own click block, and the tooltip on a canvas in front of the screens.
            Canvas interfaceCanvas = SceneKit.OverlayCanvas("Canvas_Interface", 10);
            ui = interfaceCanvas.gameObject.AddComponent<Interface>();
            ui.UncanvasedPrefabsParent = (RectTransform)ui.transform;
            ui.ScreenBlock = SceneKit.Image(interfaceCanvas.transform, "InterfaceBlock", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f)).gameObject;
            Tooltip tooltip = SceneKit.Ui("Tooltip", SceneKit.OverlayCanvas("Canvas_Tooltip", 30).transform, Vector2.zero, new Vector2(240f, 40f)).gameObject.AddComponent<Tooltip>();
            tooltip.gameObject.AddComponent<Image>().raycastTarget = false;
            tooltip.UIText = SceneKit.Text(tooltip.transform, "Text", "", Vector2.zero, new Vector2(230f, 36f));
            tooltip.PositionShiftRelative = new Vector2(1f, -1f);
            tooltip.gameObject.SetActive(false);
            SceneKit.Add<TooltipManager>("TooltipManager", managers).Tooltip = tooltip;

            ui.MessageBoxPrefab = MessageBoxPrefab<MessageBox>("MessageBox", new Vector2(600f, 320f)).gameObject;
            ui.WiderMessageBoxPrefab = MessageBoxPrefab<MessageBox>("WiderMessageBox", new Vector2(900f, 380f)).gameObject;
            MessageBox intro = MessageBoxPrefab<MessageBox>("IntroBox", new Vector2(900f, 420f));
            MenuScreens.Localize(intro.Header, "intro.header");
            MenuScreens.Localize(intro.Text, "intro.text");
            ui.IntroBoxPrefab = intro.gameObject;

            BuildTopBar(time);

            // The tutorial's canvas and the object of its first sequence (StartupTutorial reads its ID).
            Canvas tutorialCanvas = SceneKit.OverlayCanvas("Canvas_Tutorial", 20);
            tutorial = tutorialCanvas.gameObject.AddComponent<Tutorial>();
            tutorial.StepSequenceParentObject = SceneKit.Stretch("StepSequences", tutorialCanvas.transform).gameObject;
            tutorial.StepSequenceParentObject.SetActive(false);
            tutorial.InitialSequence = SceneKit.Add<TutorialStepSequence>("InitialSequence", tutorial.StepSequenceParentObject.transform);
        }

        /// <summary>
        /// The HUD's top bar (WorldViewAgenda on the HUD root): date, time buttons, resources, influence,
        /// exposure and the settings button. The bar slides away when a screen hides the world view.
        /// </summary>
        void BuildTopBar(TimeManager time)
        {
            Canvas hudCanvas = SceneKit.OverlayCanvas("Canvas_HUD", 0);
            hud = SceneKit.Stretch("HUD", hudCanvas.transform);
            WorldViewAgenda agenda = hud.gameObject.AddComponent<WorldViewAgenda>();
            Image bar = SceneKit.Image(hud, "TopBar", new Vector2(0f, 330f), new Vector2(1280f, 60f), new Color(0.1f, 0.1f, 0.12f, 0.9f));
            ShowableElementPositionUI slide = bar.gameObject.AddComponent<ShowableElementPositionUI>();
            slide.HiddenOffset = new Vector2(0f, 100f);
            agenda.Elements.Add(slide);
            Transform t = bar.transform;

            agenda.DateText = SceneKit.Text(t, "DateText", "", new Vector2(-560f, 0f), new Vector2(130f, 30f));
            TimeScale[] scales = { TimeScale.Paused, TimeScale.Normal, TimeScale.Fast };
            string[] labels = { "||", ">", ">>" };
            for (int i = 0; i < scales.Length; i++)
            {
                Image image = SceneKit.Image(t, "Time" + scales[i] + "Button", new Vector2(-450f + 55f * i, 0f), new Vector2(50f, 36f), new Color(0.2f, 0.2f, 0.25f));
                // TimeButton first: it records the choice before the Button applies it.
                image.gameObject.AddComponent<TimeButton>().ButtonType = scales[i];
                Button button = image.gameObject.AddComponent<Button>();
                button.targetGraphic = image;
                SceneKit.Wire(button.onClick, time.SetTimeAsPlayerChoice);
                SceneKit.Text(image.transform, "Text", labels[i], Vector2.zero, new Vector2(50f, 36f));
            }

            for (int i = 0; i < AspectKeys.Length; i++)
            {
                Vector2 at = new Vector2(-250f + 95f * i, 0f);
                MenuScreens.Localize(SceneKit.Text(t, "ResourceName_" + i, "", at + new Vector2(0f, 14f), new Vector2(90f, 20f)), "aspect." + AspectKeys[i] + ".name");
                agenda.ResourceTexts.Add(SceneKit.Text(t, "ResourceText_" + AspectKeys[i], "", at + new Vector2(0f, -10f), new Vector2(90f, 24f)));
            }
            MenuScreens.Localize(SceneKit.Text(t, "InfluenceName", "", new Vector2(300f, 14f), new Vector2(100f, 20f)), "hud.influence");
            agenda.InfluenceText = SceneKit.Text(t, "InfluenceText", "", new Vector2(300f, -10f), new Vector2(100f, 24f));
            MenuScreens.Localize(SceneKit.Text(t, "ExposureName", "", new Vector2(410f, 14f), new Vector2(100f, 20f)), "hud.exposure");
            agenda.ExposureText = SceneKit.Text(t, "ExposureText", "", new Vector2(410f, -10f), new Vector2(100f, 24f));

            Button settings = MenuScreens.Button(t, "SettingsButton", "hud.settings", new Vector2(590f, 0f), new Vector2(90f, 40f));
            settings.onClick.AddListener(() => ui.InGameSettingsScreen());
        }

        /// <summary>
        /// A message box prefab of type T: a dimming background over the screen, the panel with an image,
        /// the header, the text and the OK button. Shared by every part that pushes a kind of message box.
        /// </summary>
        T MessageBoxPrefab<T>(string name, Vector2 size) where T : MessageBox
        {
            RectTransform root = SceneKit.Stretch(name, prefabs);
            T box = root.gameObject.AddComponent<T>();
            box.ShowTimeScale = TimeScale.Paused;
            box.Background = SceneKit.Image(root, "Background", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0.6f));
            box.Panel = SceneKit.Image(root, "Panel", Vector2.zero, size, new Color(0.12f, 0.12f, 0.15f)).rectTransform;
            box.Image = SceneKit.Image(box.Panel, "Image", new Vector2(-size.x * 0.5f + 90f, 20f), new Vector2(128f, 128f), Color.white);
            box.Image.enabled = false;
            box.Header = SceneKit.Text(box.Panel, "Header", "", new Vector2(0f, size.y * 0.5f - 30f), new Vector2(size.x - 40f, 40f));
            box.Text = SceneKit.Text(box.Panel, "Text", "", new Vector2(0f, 10f), new Vector2(size.x - 40f, size.y - 120f));
            box.OkButton = SceneKit.Button(box.Panel, "OkButton", "", new Vector2(0f, -size.y * 0.5f + 35f), new Vector2(160f, 40f));
            box.ScaleDuration = 0.3f;
            box.ButtonScaleDelay = 0.3f;
            box.ButtonScaleDuration = 0.2f;
            box.BackgroundColorDuration = 0.3f;
            return box;
        }

        static DifficultyData Easy()
        {
            return new DifficultyData
            {
                AllyDurationDays = 60, InfluencePoints = { 0.1f, 0.25f, 0.45f, 0.65f }, WeaponCooldownFactor = 0.75f,
                OperationCostFactor = 0.8f, OperationExecutionTimeFactor = 0.8f, OperationSuccessChanceFactor = 1.2f, OperationExposureGainFactor = 0.75f,
                ResourceProductionScaleFactor = 1.25f, ExposureMediaAwarenessFactor = 0.75f, BreakdownEnterThreshold = 0.005f, BreakdownExitThreshold = 0.08f,
                WarfareEntryPowerDifferenceFactor = 1.25f, MaximumActiveOperationsPerRegion = 4, PopupSpawnChanceFactor = 1.25f, PopupResourceRangeFactor = 1.25f,
                InfluenceWinLimit = 0.75f, RegionModifierResourceGainFactor = 1.25f, ExposureGainPerDayFactor = 0.75f, InitialResourceAmount = 50f
            };
        }

        static DifficultyData Hard()
        {
            return new DifficultyData
            {
                AllyDurationDays = 30, InfluencePoints = { 0.2f, 0.35f, 0.55f, 0.75f }, WeaponCooldownFactor = 1.5f,
                OperationCostFactor = 1.25f, OperationExecutionTimeFactor = 1.25f, OperationSuccessChanceFactor = 0.8f, OperationExposureGainFactor = 1.25f,
                ResourceProductionScaleFactor = 0.8f, ExposureMediaAwarenessFactor = 1.25f, BreakdownEnterThreshold = 0.02f, BreakdownExitThreshold = 0.12f,
                WarfareEntryPowerDifferenceFactor = 0.8f, MaximumActiveOperationsPerRegion = 2, PopupSpawnChanceFactor = 0.75f, PopupResourceRangeFactor = 0.75f,
                InfluenceWinLimit = 0.9f, RegionModifierResourceGainFactor = 0.8f, ExposureGainPerDayFactor = 1.25f, InitialResourceAmount = 15f
            };
        }
    }
}
