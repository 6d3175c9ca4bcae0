/*
 * Builds UI pieces used by more than one scene. The options, language options and load screens are
 * built as prefabs under a given holder. The sound manager and fade canvas are built as live scene
 * roots. Each screen goes through Panel, which adds the InterfaceScreen subtype to a stretched
 * root and places a dark centred panel with a 0.3-second scale animation inside it. Labels that
 * never change get a localization component through Localize. Titles and back texts are handed to
 * the screens as plain Text fields for the screens to fill.
 */
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Sound;
using Agenda.Views;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// What the menu and the gameplay scene share: the options, language options and load screen
    /// prefabs (built under a prefab holder), and each scene's sound manager, fade and screen block.
    /// </summary>
    public static class MenuScreens
    {
        /// <summary>The scene's SoundManager on its own root, with the menu music and blank clips.</summary>
        public static SoundManager Sound()
        {
            // The manager gets its own root, with two child AudioSources, one for music and one
            // for effects.
            SoundManager sound = SceneKit.Add<SoundManager>("SoundManager");
            sound.AudioSourceMusic = SceneKit.Add<AudioSource>("Music", sound.transform);
            // A silent 120-second clip: Clip makes 120 * 44100 = 5,292,000 samples.
            sound.AudioSourceMusic.clip = SceneKit.Clip("menu_music", 120f);
            sound.AudioSourceMusic.loop = true;
            // With playOnAwake off, nothing plays when the object wakes; the source only loops
            // once something starts it.
            sound.AudioSourceMusic.playOnAwake = false;
            sound.AudioSourceEffects = SceneKit.Add<AudioSource>("Effects", sound.transform);
            sound.ClipMessageBoxButton = SceneKit.Clip("message_box_button", 0.2f);
            sound.ClipInterfaceStackPush = SceneKit.Clip("interface_push", 0.2f);
            sound.ClipMessageBoxDefault = SceneKit.Clip("message_box_open", 0.5f);
            sound.VolumeInterfaceStackPush = 0.5f;
            // Both snapshots below are made on this one mixer, named Menu and Game.
            sound.AudioMixer = new AudioMixer("Master");
            sound.MenuSnapshot = new AudioMixerSnapshot(sound.AudioMixer, "Menu");
            sound.GameSnapshot = new AudioMixerSnapshot(sound.AudioMixer, "Game");
            return sound;
        }

        /// <summary>
        /// The fade canvas in front of everything: FadeManager's image (transparent, no raycasts) and the
        /// ScreenBlock whose button blocks clicks while it is active.
        /// </summary>
        public static FadeManager Fade(bool blocked)
        {
            // Sorting order 30 puts this canvas above the interface canvas at 10.
            Canvas canvas = SceneKit.OverlayCanvas("Canvas_Fade", 30);
            FadeManager fade = canvas.gameObject.AddComponent<FadeManager>();
            fade.Image = SceneKit.Image(canvas.transform, "FadeImage", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f));
            // With raycastTarget off, clicks pass through the fade image, which leaves blocking to
            // the ScreenBlock button alone.
            fade.Image.raycastTarget = false;
            // Both end colours are fully transparent black.
            fade.FadeInEndColor = new Color(0f, 0f, 0f, 0f);
            fade.FadeOutStartColor = new Color(0f, 0f, 0f, 0f);
            ScreenBlock block = canvas.gameObject.AddComponent<ScreenBlock>();
            Image image = SceneKit.Image(canvas.transform, "ScreenBlockButton", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f));
            // A Button on the full-screen image catches clicks before they reach canvases below;
            // its own image serves as its target graphic.
            image.gameObject.AddComponent<Button>().targetGraphic = image;
            // The blocked argument decides whether clicks are stopped from the start; MenuScene
            // passes true.
            image.gameObject.SetActive(blocked);
            block.BlockButton = image.gameObject;
            return fade;
        }

        /// <summary>Keeps a static text in the current language.</summary>
        public static LocalizationUITextAssign Localize(Text text, string key)
        {
            // The text is left as given; the component holds the target in UIText and the key in
            // Name.
            LocalizationUITextAssign assign = text.gameObject.AddComponent<LocalizationUITextAssign>();
            assign.UIText = text;
            assign.Name = key;
            return assign;
        }

        /// <summary>A button whose label is kept in the current language.</summary>
        public static Button Button(Transform parent, string name, string key, Vector2 position, Vector2 size)
        {
            // The label starts empty and is kept by the localization component added below.
            Button button = SceneKit.Button(parent, name, "", position, size);
            Localize(button.GetComponentInChildren<Text>(true), key);
            return button;
        }

        /// <summary>A screen root stretched over the interface, with a panel that scales in and out.</summary>
        public static RectTransform Panel<T>(Transform prefabs, string name, Vector2 size, out T screen) where T : InterfaceScreen
        {
            // Anchors from 0 to 1 make the root cover whatever parent it ends up under.
            RectTransform root = SceneKit.Stretch(name, prefabs);
            screen = root.gameObject.AddComponent<T>();
            // The panel is 95% opaque and centred at the given size inside the root.
            RectTransform panel = SceneKit.Image(root, "Panel", Vector2.zero, size, new Color(0.12f, 0.12f, 0.15f, 0.95f)).rectTransform;
            panel.gameObject.AddComponent<ShowableElementScale>().Duration = 0.3f;
            return panel;
        }

        /// <summary>A button prefab of its own, built where the screens' button parent sits, since no layout moves it.</summary>
        static GameObject ButtonPrefab(Transform prefabs, string name, Vector2 at)
        {
            // The button is placed under the holder, not under the screen's button parent.
            return SceneKit.Button(prefabs, name, "", at, new Vector2(180f, 40f)).gameObject;
        }

        /// <summary>
        /// Builds the options screen: a title Text, a language button row with its own button
        /// prefab, two labelled volume sliders, a gameplay tips toggle and a back button, whose
        /// texts go to the screen unlocalized.
        /// </summary>
        public static OptionsScreen Options(Transform prefabs)
        {
            RectTransform panel = Panel(prefabs, "OptionsScreen", new Vector2(640f, 520f), out OptionsScreen options);
            options.TitleText = SceneKit.Text(panel, "Title", "", new Vector2(0f, 220f), new Vector2(600f, 40f));
            options.LanguageButtonParent = SceneKit.Ui("LanguageButtons", panel, new Vector2(0f, 140f), new Vector2(600f, 50f));
            // The prefab sits at (0, 140), the same position as the LanguageButtons row.
            options.LanguageButtonPrefab = ButtonPrefab(prefabs, "LanguageButton", new Vector2(0f, 140f));
            Localize(SceneKit.Text(panel, "MusicLabel", "", new Vector2(-170f, 50f), new Vector2(200f, 30f)), "options.music");
            // The label is 200 wide at x -170, so it spans -270 to -70; the 200-wide slider at x
            // 80 spans -20 to 180.
            options.SliderVolumeMusic = SceneKit.Slider(panel, "MusicSlider", new Vector2(80f, 50f));
            Localize(SceneKit.Text(panel, "EffectsLabel", "", new Vector2(-170f, 0f), new Vector2(200f, 30f)), "options.effects");
            options.SliderVolumeSoundEffects = SceneKit.Slider(panel, "EffectsSlider", new Vector2(80f, 0f));
            // A null group leaves this toggle on its own.
            options.ToggleGameplayTips = SceneKit.Toggle(panel, "GameplayTipsToggle", "", new Vector2(0f, -70f), null);
            Localize(options.ToggleGameplayTips.GetComponentInChildren<Text>(true), "options.gameplay_tips");
            options.BackButton = SceneKit.Button(panel, "BackButton", "", new Vector2(0f, -210f), new Vector2(180f, 40f));
            options.BackText = options.BackButton.GetComponentInChildren<Text>(true);
            return options;
        }

        /// <summary>
        /// Builds the same layout as the options screen, without sliders, on a 360-high panel; its
        /// button prefab and row both sit at (0, 40).
        /// </summary>
        public static LanguageOptionsScreen LanguageOptions(Transform prefabs)
        {
            RectTransform panel = Panel(prefabs, "LanguageOptionsScreen", new Vector2(640f, 360f), out LanguageOptionsScreen languages);
            languages.TitleText = SceneKit.Text(panel, "Title", "", new Vector2(0f, 140f), new Vector2(600f, 40f));
            languages.LanguageButtonParent = SceneKit.Ui("LanguageButtons", panel, new Vector2(0f, 40f), new Vector2(600f, 50f));
            languages.LanguageButtonPrefab = ButtonPrefab(prefabs, "LanguageChoiceButton", new Vector2(0f, 40f));
            languages.BackButton = SceneKit.Button(panel, "BackButton", "", new Vector2(0f, -130f), new Vector2(180f, 40f));
            languages.BackText = languages.BackButton.GetComponentInChildren<Text>(true);
            return languages;
        }

        /// <summary>The load screen: a button per filled save slot (labelled by the screen in code), back.</summary>
        public static InGameLoadScreen LoadScreen(Transform prefabs)
        {
            RectTransform panel = Panel(prefabs, "InGameLoadScreen", new Vector2(640f, 480f), out InGameLoadScreen load);
            Localize(SceneKit.Text(panel, "Title", "", new Vector2(0f, 200f), new Vector2(600f, 40f)), "load.title");
            load.ParentForLoads = SceneKit.Ui("Loads", panel, new Vector2(0f, 40f), new Vector2(600f, 260f));
            // The load button prefab sits at the origin under the holder, not inside
            // ParentForLoads.
            load.LoadButtonPrefab = SceneKit.Button(prefabs, "LoadButton", "", Vector2.zero, new Vector2(400f, 40f)).gameObject;
            load.BackButton = Button(panel, "BackButton", "language_options.back", new Vector2(0f, -190f), new Vector2(180f, 40f));
            // The blocker hangs from the screen root, not the panel, so it spans the full 1280 by
            // 720 layout. It starts inactive, so clicks reach the screen until it is switched on.
            load.ClickBlockerObject = SceneKit.Image(load.transform, "ClickBlocker", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f)).gameObject;
            load.ClickBlockerObject.SetActive(false);
            return load;
        }
    }
}
