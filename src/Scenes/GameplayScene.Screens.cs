/*
 * Builds the prefabs that the in-game UI pushes as screens: options, language options, load,
 * settings, save and endgame, each stored in a prefab field of ui. BuildScreens runs the builders
 * in order and sets clickClip first, because every button helper copies that field into the sound
 * component it attaches. The endgame screen is laid out as a grid: labels at x = -480, the total
 * column at x = -280 and aspect columns at x = -150 + 130·i, with counters kept on the view for it
 * to fill. The sound bridge's clip fields are filled by reflection, and the welcome subtitles
 * start when the intro box is pushed.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Agenda.Sound;
using Agenda.Timing;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// The in-game settings, save, load, options and language screens, the endgame screen with its
    /// statistics, the sound bridge with a clip for every event it voices, and the welcome subtitles.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>The clip every button and toggle of these screens plays when clicked.</summary>
        AudioClip clickClip;

        partial void BuildScreens()
        {
            // This must come before the builders below, since ScreenButton, ClickSounds and the
            // slot and OK buttons all read clickClip; if it were set later, they would receive a
            // null clip.
            clickClip = SceneKit.Clip("sfx_button_click", 0.2f);
            OptionsScreen options = MenuScreens.Options(prefabs);
            // Toggles are not Buttons, so ClickSounds skips the gameplay-tips toggle; the next
            // line gives it a toggle sound component of its own.
            ClickSounds(options.transform);
            options.ToggleGameplayTips.gameObject.AddComponent<PlaySoundEffectOnToggle>().Clip = clickClip;
            ui.OptionsViewPrefab = options.gameObject;
            ui.LanguageOptionsViewPrefab = MenuScreens.LanguageOptions(prefabs).gameObject;
            InGameLoadScreen load = MenuScreens.LoadScreen(prefabs);
            // The load screen pauses time while shown, as the settings, save and endgame screens
            // below also do.
            load.ShowTimeScale = TimeScale.Paused;
            ClickSounds(load.transform);
            ui.InGameLoadScreenPrefab = load.gameObject;
            ui.InGameSettingsViewPrefab = Settings();
            ui.InGameSavedScreenPrefab = SaveScreen();
            ui.EndgameScreenPrefab = Endgame();
            BuildSoundBridge();
            BuildSubtitles();
        }

        /// <summary>The settings screen the HUD's menu button opens: resume, options, save, load, main menu.</summary>
        GameObject Settings()
        {
            // Panel hands back the panel RectTransform and, through out, the screen component; the
            // method returns the screen's GameObject, not the panel's.
            RectTransform panel = MenuScreens.Panel(prefabs, "InGameSettingsScreen", new Vector2(400f, 420f), out InGameSettingsScreen settings);
            settings.ShowTimeScale = TimeScale.Paused;
            // The title starts empty and gets its text from the key. The buttons below are stacked
            // 60 units apart, from y = 100 down to y = -140.
            MenuScreens.Localize(SceneKit.Text(panel, "Title", "", new Vector2(0f, 170f), new Vector2(380f, 40f)), "settings.title");
            settings.ResumeButton = ScreenButton(panel, "ResumeButton", "settings.resume", new Vector2(0f, 100f));
            settings.OptionsButton = ScreenButton(panel, "OptionsButton", "settings.options", new Vector2(0f, 40f));
            settings.SaveGameButton = ScreenButton(panel, "SaveGameButton", "settings.save", new Vector2(0f, -20f));
            settings.LoadGameButton = ScreenButton(panel, "LoadGameButton", "settings.load", new Vector2(0f, -80f));
            settings.BackToMenuButton = ScreenButton(panel, "BackToMenuButton", "settings.main_menu", new Vector2(0f, -140f));
            return settings.gameObject;
        }

        /// <summary>The save screen: a button per slot, labelled by the screen in code, under the title; back.</summary>
        GameObject SaveScreen()
        {
            RectTransform panel = MenuScreens.Panel(prefabs, "InGameSavedScreen", new Vector2(640f, 520f), out InGameSavedScreen save);
            save.ShowTimeScale = TimeScale.Paused;
            MenuScreens.Localize(SceneKit.Text(panel, "Title", "", new Vector2(0f, 220f), new Vector2(600f, 40f)), "save.title");
            // The screen fills this container with copies of SaveButtonPrefab, one per slot.
            save.ParentForSaves = SceneKit.Ui("Saves", panel, new Vector2(0f, 30f), new Vector2(600f, 320f));
            // The slot button is given no key and is not placed under the panel, because the
            // screen labels and places each copy itself.
            Button slot = SceneKit.Button(prefabs, "SaveButton", "", Vector2.zero, new Vector2(400f, 40f));
            slot.gameObject.AddComponent<PlaySoundEffectOnButtonClick>().Clip = clickClip;
            save.SaveButtonPrefab = slot.gameObject;
            // The back button reuses the language options screen's "language_options.back" key.
            save.BackButton = ScreenButton(panel, "BackButton", "language_options.back", new Vector2(0f, -220f));
            // A fully transparent 1280×720 image on the screen object. It is switched off on the
            // next line, so the screen stays clickable until the screen turns it on.
            save.ClickBlockerObject = SceneKit.Image(save.transform, "ClickBlocker", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0f)).gameObject;
            save.ClickBlockerObject.SetActive(false);
            return save.gameObject;
        }

        /// <summary>
        /// The endgame screen: the title, the time played, a row per statistic (operations per aspect,
        /// wars, allies, rebellions, influence, exposure), the used agency weapons, the rank and OK.
        /// </summary>
        GameObject Endgame()
        {
            RectTransform panel = MenuScreens.Panel(prefabs, "EndgameScreen", new Vector2(1240f, 700f), out EndgameScreenView end);
            end.ShowTimeScale = TimeScale.Paused;
            // These are keys, not texts; the view picks one by the outcome and writes it into
            // TitleText.
            end.WinTextKey = "endgame.win";
            end.LoseTextKey = "endgame.lose";
            end.TitleText = SceneKit.Text(panel, "Title", "", new Vector2(0f, 310f), new Vector2(1000f, 50f));
            StatLabel(panel, "endgame.time_played", -480f, 265f);
            end.TimePlayedText = SceneKit.Text(panel, "TimePlayed", "", new Vector2(-150f, 265f), new Vector2(360f, 30f));

            // Header row at y = 220: "total" at x = -280, then one aspect name per column. For
            // example, i = 2 gives x = -150 + 260 = 110.
            StatLabel(panel, "endgame.total", -280f, 220f, 100f);
            for (int i = 0; i < AspectKeys.Length; i++)
            {
                StatLabel(panel, "aspect." + AspectKeys[i] + ".name", -150f + 130f * i, 220f, 120f);
            }
            // AspectRow appends one counter per aspect to the view's list in AspectKeys order,
            // then returns the total counter. The rows sit 35 units apart, at y = 185, 150 and
            // 115.
            end.OperationStartedTotal = AspectRow(panel, "endgame.operations_started", "OperationsStarted", 185f, "", end.OperationStartedPerAspect);
            end.OperationSuccessfulPercentageTotal = AspectRow(panel, "endgame.operations_successful", "OperationsSuccessful", 150f, "%", end.OperationSuccessfulPercentagePerAspect);
            AspectRow(panel, "endgame.resources_gained", "ResourcesGained", 115f, "", end.ResourcesGainedPerAspect);

            // Two columns of label and value pairs, 30 units apart vertically. Statistic puts each
            // value 200 units right of its label, so the left column's values land at x = -280 and
            // the right column's at x = 140.
            end.WarfaresTotal = Statistic(panel, "endgame.warfares_total", "WarfaresTotal", -480f, 60f, "");
            end.WarfaresAtOnce = Statistic(panel, "endgame.warfares_at_once", "WarfaresAtOnce", -480f, 30f, "");
            end.AlliesTotal = Statistic(panel, "endgame.allies_total", "AlliesTotal", -480f, 0f, "");
            end.AlliesAtOnce = Statistic(panel, "endgame.allies_at_once", "AlliesAtOnce", -480f, -30f, "");
            end.RebellionsTotal = Statistic(panel, "endgame.rebellions_total", "RebellionsTotal", -480f, -60f, "");
            end.RebellionsAtOnce = Statistic(panel, "endgame.rebellions_at_once", "RebellionsAtOnce", -480f, -90f, "");
            end.InfluenceMax = Statistic(panel, "endgame.influence_max", "InfluenceMax", -60f, 60f, "%");
            end.InfluenceFinal = Statistic(panel, "endgame.influence_final", "InfluenceFinal", -60f, 30f, "%");
            end.ExposureMax = Statistic(panel, "endgame.exposure_max", "ExposureMax", -60f, 0f, "%");
            end.ExposureFinal = Statistic(panel, "endgame.exposure_final", "ExposureFinal", -60f, -30f, "%");

            // One row per agency weapon; the screen hides the rows of weapons not used, or the group.
            end.AgencyWeaponsGroupParent = SceneKit.Ui("AgencyWeapons", panel, new Vector2(400f, 0f), new Vector2(400f, 200f)).gameObject;
            Transform weapons = end.AgencyWeaponsGroupParent.transform;
            StatLabel(weapons, "endgame.agency_weapons", 0f, 60f, 380f);
            // A fixed four rows at y = 30, 0, -30 and -60 inside the group, with a weapon name and
            // its count sharing each row. Index i of both lists refers to the same row.
            for (int i = 0; i < 4; i++)
            {
                end.AgencyWeaponNameText.Add(SceneKit.Text(weapons, "AgencyWeaponName_" + i, "", new Vector2(-60f, 30f - 30f * i), new Vector2(240f, 28f)));
                end.AgencyWeaponCountText.Add(SceneKit.Text(weapons, "AgencyWeaponCount_" + i, "", new Vector2(120f, 30f - 30f * i), new Vector2(80f, 28f)));
            }

            end.RankTitle = SceneKit.Text(panel, "RankTitle", "", new Vector2(0f, -170f), new Vector2(600f, 30f));
            end.RankText = SceneKit.Text(panel, "Rank", "", new Vector2(0f, -210f), new Vector2(600f, 40f));
            end.OkButton = SceneKit.Button(panel, "EndgameOkButton", "", new Vector2(0f, -300f), new Vector2(180f, 44f));
            end.OkButton.gameObject.AddComponent<PlaySoundEffectOnButtonClick>().Clip = clickClip;
            // Passing true also searches inactive children, so the label is found even while the
            // screen is inactive.
            end.OkButtonText = end.OkButton.GetComponentInChildren<Text>(true);
            return end.gameObject;
        }

        /// <summary>A statistic counted per aspect: its label, the total (when shown) and one value per aspect column.</summary>
        static TextTimedUpdate AspectRow(Transform panel, string key, string name, float y, string suffix, List<TextTimedUpdate> perAspect)
        {
            StatLabel(panel, key, -480f, y);
            for (int i = 0; i < AspectKeys.Length; i++)
            {
                // Each counter is named after the row and the aspect key, for example
                // "OperationsStarted_" plus the key. It sits in the same column as its header, so
                // i = 1 gives x = -20.
                perAspect.Add(Counter(panel, name + "_" + AspectKeys[i], -150f + 130f * i, y, suffix));
            }
            // The total goes in the "total" column at x = -280. It is returned rather than added
            // to the list, so the caller decides which field of the view receives it.
            return Counter(panel, name + "Total", -280f, y, suffix);
        }

        static TextTimedUpdate Statistic(Transform panel, string key, string name, float x, float y, string suffix)
        {
            StatLabel(panel, key, x, y);
            return Counter(panel, name, x + 200f, y, suffix);
        }

        /// <summary>A value that counts up to its target, shown whole.</summary>
        static TextTimedUpdate Counter(Transform panel, string name, float x, float y, string suffix)
        {
            // Every counter is a 120×28 text with Format "0", and the suffix is passed through
            // unchanged: "%" for percentage rows, empty otherwise.
            return new TextTimedUpdate { UIText = SceneKit.Text(panel, name, "", new Vector2(x, y), new Vector2(120f, 28f)), Format = "0", Suffix = suffix };
        }

        static void StatLabel(Transform parent, string key, float x, float y, float width = 260f)
        {
            // The object is named "Label_" plus the key, so labels under the same parent get
            // distinct names as long as their keys differ.
            MenuScreens.Localize(SceneKit.Text(parent, "Label_" + key, "", new Vector2(x, y), new Vector2(width, 28f)), key);
        }

        Button ScreenButton(Transform panel, string name, string key, Vector2 at)
        {
            // Every screen button is 260×44, with its click sound added after MenuScreens creates
            // it.
            Button button = MenuScreens.Button(panel, name, key, at, new Vector2(260f, 44f));
            button.gameObject.AddComponent<PlaySoundEffectOnButtonClick>().Clip = clickClip;
            return button;
        }

        /// <summary>The click sound on every button under root.</summary>
        void ClickSounds(Transform root)
        {
            // Passing true includes inactive children, so buttons in hidden parts of the screen
            // get the sound as well. Each call adds a new component, so running this twice on the
            // same root would attach two.
            foreach (Button button in root.GetComponentsInChildren<Button>(true))
            {
                button.gameObject.AddComponent<PlaySoundEffectOnButtonClick>().Clip = clickClip;
            }
        }

        /// <summary>
        /// The sound bridge with a blank clip for each of its clip fields, named after the field:
        /// voice-overs (queued, a few seconds long) "vo_...", effects "sfx_...".
        /// </summary>
        void BuildSoundBridge()
        {
            SoundBridge bridge = SceneKit.Add<SoundBridge>("SoundBridge", managers);
            HashSet<string> voices = new HashSet<string>
            {
                "Welcome", "AgendaSuccessful", "AgendaFailed", "AllOperationsResolved", "AllyGained", "AllyLost", "ExposureThresholdBreached",
                "InfluenceThresholdBreached", "OperationSuccessful", "OperationFailed", "UpgradePointReceived", "WarfareStarted", "WarfareEnded", "AgencyWeaponAcquired"
            };
            // GetFields() without flags returns public fields, and only those typed AudioClip are
            // filled. The voices set is matched against the raw field name, before "Clip" and
            // "SFX" are stripped.
            foreach (FieldInfo field in typeof(SoundBridge).GetFields())
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    bool voice = voices.Contains(field.Name);
                    // The regex puts an underscore only before a capital that follows a lowercase
                    // letter. For example, "AllyGainedClip" becomes "AllyGained", then
                    // "Ally_Gained", then "ally_gained", which gives the clip "vo_ally_gained".
                    string name = Regex.Replace(field.Name.Replace("Clip", "").Replace("SFX", ""), "(?<=[a-z])([A-Z])", "_$1").ToLower();
                    // Voices get 3 as the second argument and effects get 0.5, against 0.2 for the
                    // click clip.
                    field.SetValue(bridge, SceneKit.Clip((voice ? "vo_" : "sfx_") + name, voice ? 3f : 0.5f));
                }
            }
        }

        /// <summary>The subtitles of the welcome voice-over, on their own canvas in front of the screens.</summary>
        void BuildSubtitles()
        {
            // Sort order 25 draws this canvas over overlay canvases with a lower order.
            Canvas canvas = SceneKit.OverlayCanvas("Canvas_Subtitles", 25);
            Subtitles subtitles = canvas.gameObject.AddComponent<Subtitles>();
            subtitles.TextBackgroundImage = SceneKit.Image(canvas.transform, "SubtitlesBackground", new Vector2(0f, -250f), new Vector2(900f, 50f), new Color(0f, 0f, 0f, 0.6f));
            // The background is not a raycast target, so subtitles never take clicks. The
            // background and the text both start disabled, and the Subtitles component turns them
            // on to play.
            subtitles.TextBackgroundImage.raycastTarget = false;
            subtitles.TextBackgroundImage.enabled = false;
            subtitles.TextUI = SceneKit.Text(subtitles.TextBackgroundImage.transform, "SubtitlesText", "", Vector2.zero, new Vector2(880f, 46f));
            subtitles.TextUI.enabled = false;
            // Two lines run back to back, from 0 to 1.5 and from 1.5 to 3. That matches the 3
            // given to the welcome voice clip.
            subtitles.SubtitleDataList.Add(new SubtitleData("subtitles.welcome.0", 0f, 1.5f));
            subtitles.SubtitleDataList.Add(new SubtitleData("subtitles.welcome.1", 1.5f, 3f));
            // They start with the welcome voice-over, which a new game queues as it pushes the intro box.
            ui.OnPush.AddListener(screen =>
            {
                // Pushed screens are matched to the intro box by name, so each push of a screen
                // with that name starts the subtitles again.
                if (screen.name == ui.IntroBoxPrefab.name)
                {
                    subtitles.Play();
                }
            });
        }
    }
}
