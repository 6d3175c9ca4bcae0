/*
 * Builds the main menu scene in code. It creates an inactive prefab holder, an event system, the
 * sound manager and a fade canvas that starts with clicks blocked. It then creates the interface
 * canvas, whose Interface component receives a screen block and the options, language and load
 * prefabs. The main menu panel gets a title and four localized buttons. Its screen then gets the
 * prefabs it opens, built back to front: the loading icon first, then the new game screen that
 * holds it, then the difficulty screen that holds the new game screen, so each prefab exists
 * before anything refers to it.
 */
using Agenda.Gameplay;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// Scene 1: the main menu on the interface canvas, with the new game screens (difficulty, then
    /// starting focus), the options, language options and load screens as prefabs.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            // Everything built under this holder stays dormant, so the screens made here serve as
            // templates to be copied rather than shown.
            Transform prefabs = SceneKit.PrefabHolder("Prefabs");
            SceneKit.EventSystem();
            MenuScreens.Sound();
            // Passing true leaves the fade canvas's block button active, so clicks are stopped
            // from the moment the scene is built.
            MenuScreens.Fade(true);

            // Sorting order 10 keeps this canvas below the fade canvas at 30, so the fade image
            // and its block button draw and catch clicks above the menu.
            Canvas canvas = SceneKit.OverlayCanvas("Canvas_Interface", 10);
            Interface ui = canvas.gameObject.AddComponent<Interface>();
            // A fully transparent image the size of the 1280 by 720 layout, centred on the canvas.
            ui.ScreenBlock = SceneKit.Image(canvas.transform, "InterfaceBlock", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f)).gameObject;
            // The options, language and load screens are built under the inactive holder, and
            // Interface receives only their GameObjects.
            ui.OptionsViewPrefab = MenuScreens.Options(prefabs).gameObject;
            ui.LanguageOptionsViewPrefab = MenuScreens.LanguageOptions(prefabs).gameObject;
            ui.InGameLoadScreenPrefab = MenuScreens.LoadScreen(prefabs).gameObject;

            // The main menu on its own child: clearing the stack destroys its object.
            RectTransform panel = MenuScreens.Panel(ui.transform, "MainMenu", new Vector2(400f, 420f), out MainMenuViewScreen menu);
            MenuScreens.Localize(SceneKit.Text(panel, "Title", "", new Vector2(0f, 160f), new Vector2(380f, 50f)), "menu.title");
            menu.NewGameButton = MenuScreens.Button(panel, "NewGameButton", "menus.new_game", new Vector2(0f, 80f), new Vector2(260f, 44f));
            menu.LoadGameButton = MenuScreens.Button(panel, "LoadGameButton", "menus.load_game", new Vector2(0f, 20f), new Vector2(260f, 44f));
            menu.OptionsButton = MenuScreens.Button(panel, "OptionsButton", "menus.options", new Vector2(0f, -40f), new Vector2(260f, 44f));
            menu.QuitGameButton = MenuScreens.Button(panel, "QuitGameButton", "menus.quit", new Vector2(0f, -100f), new Vector2(260f, 44f));
            // Panel adds ShowableElementScale to the panel it returns, so this lookup finds it; a
            // panel made any other way would give null here.
            menu.Scaling = panel.GetComponent<Advance.Utilities.ShowableElement.ShowableElementScale>();
            menu.MainMenuDelay = 1f;
            menu.ShouldSkipDifficulty = false;
            menu.LoadingIconPrefab = LoadingIcon(prefabs);
            menu.NewGameViewScreenPrefab = NewGame(prefabs, menu.LoadingIconPrefab);
            menu.DifficultyViewScreenPrefab = Difficulty(prefabs, menu.NewGameViewScreenPrefab);
        }

        /// <summary>
        /// The loading indicator is a half-transparent dark box with a localized label. At (540,
        /// -310) from the centre of a 1280 by 720 layout, its 180 by 40 box spans x 450 to 630 and
        /// y -330 to -290, in the lower-right corner.
        /// </summary>
        static GameObject LoadingIcon(Transform prefabs)
        {
            Image icon = SceneKit.Image(prefabs, "LoadingIcon", new Vector2(540f, -310f), new Vector2(180f, 40f), new Color(0f, 0f, 0f, 0.5f));
            MenuScreens.Localize(SceneKit.Text(icon.transform, "Text", "", Vector2.zero, new Vector2(180f, 40f)), "menu.loading");
            return icon.gameObject;
        }

        /// <summary>
        /// The difficulty screen: three toggles in GameplayDifficulty order, each labelled with its
        /// difficulty's name; the name and description of the chosen one; back and next.
        /// </summary>
        static GameObject Difficulty(Transform prefabs, GameObject newGame)
        {
            RectTransform panel = MenuScreens.Panel(prefabs, "DifficultyChoiceScreen", new Vector2(640f, 460f), out DifficultyChoiceScreen screen);
            MenuScreens.Localize(SceneKit.Text(panel, "Header", "", new Vector2(0f, 190f), new Vector2(600f, 40f)), "menu.newgame.difficulty_header");
            screen.DifficultyToggleGroup = SceneKit.Ui("DifficultyToggles", panel, new Vector2(0f, 110f), new Vector2(600f, 40f)).gameObject.AddComponent<ToggleGroup>();
            // Three toggles spaced 200 apart: i = 0, 1, 2 gives x = -200, 0 and 200, centred in
            // the 600-wide row.
            for (int i = 0; i < 3; i++)
            {
                Toggle toggle = SceneKit.Toggle(screen.DifficultyToggleGroup.transform, "DifficultyToggle_" + i, "", new Vector2(-200f + 200f * i, 0f), screen.DifficultyToggleGroup);
                // The key is read from the screen's own DifficultyNameKeys at build time, so that
                // list must already hold at least three entries when the component is added, or
                // indexing throws.
                MenuScreens.Localize(toggle.GetComponentInChildren<Text>(true), screen.DifficultyNameKeys[i]);
                // Toggles are appended in loop order, so index i in DifficultyToggles matches
                // index i in DifficultyNameKeys.
                screen.DifficultyToggles.Add(toggle);
            }
            screen.DifficultyName = SceneKit.Text(panel, "DifficultyName", "", new Vector2(0f, 50f), new Vector2(600f, 40f));
            screen.DifficultyDescription = SceneKit.Text(panel, "DifficultyDescription", "", new Vector2(0f, -40f), new Vector2(600f, 120f));
            // Back and next labels are left empty and have no localization component; the screen
            // instead receives their Text and key to set them itself.
            screen.BackButton = SceneKit.Button(panel, "BackButton", "", new Vector2(-150f, -180f), new Vector2(180f, 44f));
            screen.BackText = screen.BackButton.GetComponentInChildren<Text>(true);
            screen.BackKey = "menu.newgame.back";
            screen.StartNewGameButton = SceneKit.Button(panel, "NextButton", "", new Vector2(150f, -180f), new Vector2(180f, 44f));
            screen.StartGameText = screen.StartNewGameButton.GetComponentInChildren<Text>(true);
            screen.StartGameKey = "menu.newgame.next";
            screen.NewGameViewScreenPrefab = newGame;
            return screen.gameObject;
        }

        /// <summary>
        /// The starting focus screen: five aspect toggles (labelled by the screen), the chosen aspect's
        /// name and description, the tutorial toggle, back and start.
        /// </summary>
        static GameObject NewGame(Transform prefabs, GameObject loadingIcon)
        {
            RectTransform panel = MenuScreens.Panel(prefabs, "NewGameViewScreen", new Vector2(1100f, 520f), out NewGameViewScreen screen);
            screen.HeaderText = SceneKit.Text(panel, "Header", "", new Vector2(0f, 220f), new Vector2(1000f, 40f));
            screen.DescriptionText = SceneKit.Text(panel, "Description", "", new Vector2(0f, 170f), new Vector2(1000f, 50f));
            screen.StartingAspectOptionGroup = SceneKit.Ui("AspectToggles", panel, new Vector2(0f, 100f), new Vector2(1050f, 40f)).gameObject.AddComponent<ToggleGroup>();
            // Five toggles spaced 210 apart: x = -420, -210, 0, 210 and 420, centred in the
            // 1050-wide row, all with blank labels.
            for (int i = 0; i < 5; i++)
            {
                SceneKit.Toggle(screen.StartingAspectOptionGroup.transform, "AspectToggle_" + i, "", new Vector2(-420f + 210f * i, 0f), screen.StartingAspectOptionGroup);
            }
            screen.AspectNameText = SceneKit.Text(panel, "AspectName", "", new Vector2(0f, 40f), new Vector2(1000f, 40f));
            screen.AspectDescriptionText = SceneKit.Text(panel, "AspectDescription", "", new Vector2(0f, -40f), new Vector2(1000f, 100f));
            // A null group keeps the tutorial toggle independent of the aspect toggles.
            screen.TutorialToggle = SceneKit.Toggle(panel, "TutorialToggle", "", new Vector2(0f, -130f), null);
            MenuScreens.Localize(screen.TutorialToggle.GetComponentInChildren<Text>(true), "menu.newgame.tutorial");
            // The toggle calls SetTutorialFlag of the GameLogic prefab asset: the flag lives in PlayerPrefs,
            // and out of the gameplay scene the call does nothing else.
            GameLogic asset = SceneKit.Add<GameLogic>("GameLogic", prefabs);
            // The listener is added as persistent, so copies of this screen made from the prefab
            // keep the call.
            SceneKit.Wire(screen.TutorialToggle.onValueChanged, asset.SetTutorialFlag);
            screen.BackButton = SceneKit.Button(panel, "BackButton", "", new Vector2(-150f, -210f), new Vector2(180f, 44f));
            screen.BackText = screen.BackButton.GetComponentInChildren<Text>(true);
            screen.StartNewGameButton = SceneKit.Button(panel, "StartGameButton", "", new Vector2(150f, -210f), new Vector2(180f, 44f));
            screen.StartGameText = screen.StartNewGameButton.GetComponentInChildren<Text>(true);
            screen.HeaderKey = "menu.newgame.header";
            screen.DescriptionKey = "menu.newgame.description";
            screen.BackKey = "menu.newgame.back";
            screen.StartGameKey = "menu.newgame.start";
            // Five keys are added in this fixed order to match the five toggles; for example,
            // index 2 becomes menu.newgame.focus.military.
            foreach (string aspect in new[] { "economy", "politics", "military", "science", "media" })
            {
                screen.DescriptionKeysPerAspect.Add("menu.newgame.focus." + aspect);
            }
            // The same loading icon object that the main menu screen holds.
            screen.LoadingIconPrefab = loadingIcon;
            return screen.gameObject;
        }
    }
}
