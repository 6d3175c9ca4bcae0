using Advance.Unity.GoTweenExtension;
using Advance.Utilities;
using Agenda.Gameplay;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// Scene 0: the objects that live across scenes, each on its own root (Locale first, so it wakes
    /// first; GameLogic before the sound manager, which asks it for the scene), then the splash screens.
    /// </summary>
    public static class SplashScene
    {
        public static void Build()
        {
            SceneKit.Add<Locale>("Locale");
            SceneKit.Add<GameLogic>("GameLogic");
            SceneKit.Add<SteamACAdapter>("SteamACAdapter").SteamEnabled = true;
            SceneKit.Add<LocalizationFromSteam>("LocalizationFromSteam");
            SceneKit.Add<AchievementUnlocker>("AchievementUnlocker");
            // drstrangelove counts the different agency weapons used, one bit each.
            SceneKit.Add<SteamStatsAndAchievements>("SteamStatsAndAchievements").ProgressMaxima.Add(
                new SteamStatsAndAchievements.AchievementProgressMax { Achievement = AchievementType.drstrangelove, Max = 4 });
            // HideCursor rechecks on every load, so it lives on the persistent cursor object.
            CustomCursor cursor = SceneKit.Add<CustomCursor>("Cursor");
            cursor.CursorTexture = new Texture2D(32, 32);
            cursor.gameObject.AddComponent<HideCursor>();
            Canvas cheatCanvas = SceneKit.OverlayCanvas("LanguageCheatBox", 40);
            LanguageCheatBox cheat = cheatCanvas.gameObject.AddComponent<LanguageCheatBox>();
            cheat.UITextLanguage = SceneKit.Text(cheatCanvas.transform, "LanguageText", "", new Vector2(560f, -340f), new Vector2(150f, 30f));
            cheat.UITextLanguage.enabled = false;
            MenuScreens.Sound();
            MenuScreens.Fade(false);

            Canvas canvas = SceneKit.OverlayCanvas("Canvas_Splash", 0);
            SplashSceneLoading splash = canvas.gameObject.AddComponent<SplashSceneLoading>();
            splash.ExordiumSplashScreenParent = SceneKit.Stretch("StudioSplash", canvas.transform).gameObject;
            splash.ExordiumTextTween = FadingText(splash.ExordiumSplashScreenParent.transform, "StudioText", "splash.studio", 30f);
            splash.GamesTextTween = FadingText(splash.ExordiumSplashScreenParent.transform, "GamesText", "splash.games", -30f);
            splash.GameSplashScreenParent = SceneKit.Stretch("GameSplash", canvas.transform).gameObject;
            MenuScreens.Localize(SceneKit.Text(splash.GameSplashScreenParent.transform, "GameTitle", "", Vector2.zero, new Vector2(600f, 80f)), "menu.title");
            splash.GameSplashScreenParent.SetActive(false);
        }

        /// <summary>A text that starts transparent; its tween fades the CanvasGroup in over a second.</summary>
        static GoTweenSimpleFloatProperty FadingText(Transform parent, string name, string key, float y)
        {
            Text text = SceneKit.Text(parent, name, "", new Vector2(0f, y), new Vector2(600f, 50f));
            MenuScreens.Localize(text, key);
            CanvasGroup group = text.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            GoTweenSimpleFloatProperty tween = text.gameObject.AddComponent<GoTweenSimpleFloatProperty>();
            tween.Target = group;
            tween.PropertyName = "alpha";
            tween.FloatData.Duration = 1f;
            return tween;
        }
    }
}
