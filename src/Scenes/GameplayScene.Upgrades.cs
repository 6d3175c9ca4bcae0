/*
 * Builds, in code, the scene objects for agency upgrades and agency weapons. BuildUpgrades runs
 * three steps. The first creates the upgrade manager and six upgrades with their per-level
 * modifiers. The second creates the upgrade canvas, the tree node prefab, the upgrade and changes
 * view prefabs and the HUD badge. The third creates the weapons manager with four weapons, the HUD
 * strip and bar, their item prefabs and the weapons box. Each step places new objects under the
 * scene's managers, prefabs and hud parents and stores finished prefabs on the ui object. Small
 * static helpers turn an id and a few numbers into localisation keys and configured components.
 */
using Advance.Unity.GoTweenExtension;
using System.Collections.Generic;
using Advance.Unity.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.AgencyWeapons;
using Agenda.Aspects;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.UpgradeTree;
using Agenda.Views.UpgradeView;
using Agenda.Views.WorldView;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// The agency upgrades and agency weapons: their managers and data, the upgrade canvas with its
    /// tree, the upgrade and upgrade changes views, the HUD's upgrades badge, weapons bar and weapon
    /// points, and the weapons box.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>
        /// Runs the three build steps in order: data, views, weapons. None of them reads objects
        /// made by another, so each works only from the scene's shared parents.
        /// </summary>
        partial void BuildUpgrades()
        {
            BuildUpgradeData();
            BuildUpgradeViews();
            BuildWeapons();
        }

        /// <summary>
        /// One upgrade per aspect (two for Media, the second conditioned on the first), with modifiers
        /// of every kind the factors are read for: two of them (Science and Media influence gain) add
        /// up on the same factor.
        /// </summary>
        void BuildUpgradeData()
        {
            // The manager sits under the managers parent and becomes the parent of every upgrade
            // below. The upgrade objects are therefore its children in creation order: funding,
            // lobbying, training, research, spin, propaganda.
            AgencyUpgradeManager manager = SceneKit.Add<AgencyUpgradeManager>("AgencyUpgradeManager", managers);
            // Ten ascending marks from 0.05 to 0.8, spaced 0.05 apart up to 0.2 and 0.1 apart
            // after it. AddRange appends them after whatever the list already holds.
            manager.GlobalInfluenceUpgradePointMarks.AddRange(new[] { 0.05f, 0.1f, 0.15f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f });
            Transform parent = manager.transform;

            // Three costs give funding MaxLevel 3, so each of its modifiers passes three values,
            // one per level. At level 2, for example, the ResourceProduction value for Economy is
            // 20 and the ResourceGain value is 10.
            AgencyUpgrade funding = NewUpgrade(parent, "funding", AspectType.Economy, 1, 2, 3);
            NewUpgradeModifier(funding, AgencyUpgradeModifierType.ResourceProduction, new[] { 10f, 20f, 30f }, AspectType.Economy);
            // ToArray turns the aspect list into the params array, so ResourceGain covers every
            // aspect AspectHelper lists.
            NewUpgradeModifier(funding, AgencyUpgradeModifierType.ResourceGain, new[] { 5f, 10f, 15f }, AspectHelper.AspectTypes.ToArray());

            AgencyUpgrade lobbying = NewUpgrade(parent, "lobbying", AspectType.Politics, 1, 2);
            // Negative values here and in training lower the cost or duration. Lobbying's single
            // modifier covers two aspects through the params list.
            NewUpgradeModifier(lobbying, AgencyUpgradeModifierType.OperationCost, new[] { -10f, -20f }, AspectType.Politics, AspectType.Economy);

            AgencyUpgrade training = NewUpgrade(parent, "training", AspectType.Military, 1, 2);
            NewUpgradeModifier(training, AgencyUpgradeModifierType.OperationDuration, new[] { -10f, -20f }, AspectType.Military);

            AgencyUpgrade research = NewUpgrade(parent, "research", AspectType.Science, 1, 2);
            // Each modifier becomes its own child named after its type, so research ends up with
            // two children, InfluenceGain and PowerTrendGain.
            NewUpgradeModifier(research, AgencyUpgradeModifierType.InfluenceGain, new[] { 10f, 20f }, AspectType.Science, AspectType.Media);
            NewUpgradeModifier(research, AgencyUpgradeModifierType.PowerTrendGain, new[] { 10f, 20f }, AspectType.Science);

            AgencyUpgrade spin = NewUpgrade(parent, "spin", AspectType.Media, 1, 2);
            // Spin takes a different modifier component that is given no type and no aspect list,
            // only its two per-level values, which match spin's two costs.
            AgencyUpgradeModifierExposureGain exposure = SceneKit.Add<AgencyUpgradeModifierExposureGain>("ExposureGain", spin.transform);
            exposure.ValuesPerLevel = new List<float> { -10f, -20f };

            // Propaganda's levels cost 2 and 3. Its condition holds the spin upgrade object
            // itself, so spin has to be built before this line.
            AgencyUpgrade propaganda = NewUpgrade(parent, "propaganda", AspectType.Media, 2, 3);
            propaganda.Conditions.Add(spin);
            NewUpgradeModifier(propaganda, AgencyUpgradeModifierType.InfluenceGain, new[] { 10f, 20f }, AspectType.Media);
            NewUpgradeModifier(propaganda, AgencyUpgradeModifierType.PowerGain, new[] { 10f, 20f }, AspectType.Media);
        }

        /// <summary>An upgrade with one level per cost; its keys are upgrade.{id}.name, .description, .level1...</summary>
        static AgencyUpgrade NewUpgrade(Transform parent, string id, AspectType aspect, params int[] costs)
        {
            // The id names the child object and feeds every key. For example, id "spin" with costs
            // 1 and 2 gives MaxLevel 2, LevelCosts [1, 2] and level keys upgrade.spin.level1 and
            // upgrade.spin.level2.
            AgencyUpgrade upgrade = SceneKit.Add<AgencyUpgrade>(id, parent);
            upgrade.AspectType = aspect;
            upgrade.Identifier = id;
            upgrade.NameKey = "upgrade." + id + ".name";
            upgrade.DescriptionKey = "upgrade." + id + ".description";
            // MaxLevel equals the number of costs. Calling with no costs gives MaxLevel 0, an
            // empty cost list and no level keys.
            upgrade.MaxLevel = costs.Length;
            upgrade.LevelCosts.AddRange(costs);
            // The loop counts from 1 so the key suffixes match level numbers, with one key per
            // cost.
            for (int i = 1; i <= costs.Length; i++)
            {
                upgrade.LevelDescriptionKeys.Add("upgrade." + id + ".level" + i);
            }
            return upgrade;
        }

        /// <summary>
        /// Adds one per-level, per-aspect modifier as a child of upgrade. Nothing here checks that
        /// values has one entry per level; every call in BuildUpgradeData passes exactly as many
        /// values as the upgrade has costs.
        /// </summary>
        static void NewUpgradeModifier(AgencyUpgrade upgrade, AgencyUpgradeModifierType type, float[] values, params AspectType[] aspects)
        {
            // The child is named by the enum's text, for example OperationCost, so two modifiers
            // of the same type on one upgrade would share a name.
            AgencyUpgradeModifierPerLevelPerAspect modifier = SceneKit.Add<AgencyUpgradeModifierPerLevelPerAspect>(type.ToString(), upgrade.transform);
            modifier.ModifierType = type;
            // Building a new list from the array keeps the modifier's values apart from the
            // caller's array.
            modifier.ValuesPerLevel = new List<float>(values);
            // An empty aspects argument adds no affected aspects.
            modifier.AffectedAspectTypes.AddRange(aspects);
        }

        /// <summary>
        /// The upgrade canvas (active from the start, so UpgradeTree.Instance exists), the upgrade view
        /// and changes view prefabs, and the HUD's upgrades badge.
        /// </summary>
        void BuildUpgradeViews()
        {
            // The canvas's GameObject is handed to ui, and the tree is built directly on the
            // canvas.
            Canvas canvas = SceneKit.OverlayCanvas("AgencyUpgradeCanvas", 5);
            ui.AgencyUpgradeCanvas = canvas.gameObject;
            // The 800-wide tree at x -200 spans -600 to 200. The upgrade panel built below sits at
            // x 440 and spans 250 to 630, so the two do not overlap when laid out about the same
            // centre.
            UpgradeTree tree = SceneKit.Ui("UpgradeTree", canvas.transform, new Vector2(-200f, 0f), new Vector2(800f, 600f)).gameObject.AddComponent<UpgradeTree>();

            // The node prefab lives under prefabs. Its four texts start empty and sit inside the
            // 240 by 90 node: name above, level left, cost right and state below.
            Image node = SceneKit.Image(prefabs, "UpgradeNode", Vector2.zero, new Vector2(240f, 90f), new Color(0.2f, 0.2f, 0.25f));
            UpgradeTreeNode treeNode = node.gameObject.AddComponent<UpgradeTreeNode>();
            treeNode.Button = node.gameObject.AddComponent<Button>();
            // The button tints the node's own background image, so the whole node reacts as one
            // button.
            treeNode.Button.targetGraphic = node;
            treeNode.NameText = SceneKit.Text(node.transform, "NameText", "", new Vector2(0f, 28f), new Vector2(220f, 26f));
            treeNode.LevelText = SceneKit.Text(node.transform, "LevelText", "", new Vector2(-60f, 0f), new Vector2(100f, 26f));
            treeNode.CostText = SceneKit.Text(node.transform, "CostText", "", new Vector2(60f, 0f), new Vector2(100f, 26f));
            treeNode.StateText = SceneKit.Text(node.transform, "StateText", "", new Vector2(0f, -28f), new Vector2(220f, 26f));
            // The tree receives the UpgradeTreeNode component rather than its GameObject.
            tree.NodePrefab = treeNode;

            // Stretch makes the view fill whatever parent it is placed in; the panel inside is
            // offset to the right.
            RectTransform view = SceneKit.Stretch("UpgradeView", prefabs);
            UpgradeViewScreen screen = view.gameObject.AddComponent<UpgradeViewScreen>();
            // Time runs on in the upgrade views; a box closing over them gives back the player's speed.
            screen.ShowTimeScale = TimeScale.InheritPlayerChoice;
            Transform panel = SceneKit.Image(view, "UpgradePanel", new Vector2(440f, 0f), new Vector2(380f, 580f), new Color(0.1f, 0.1f, 0.15f)).transform;
            // Only the title is localised here; the other panel texts start empty.
            MenuScreens.Localize(SceneKit.Text(panel, "Title", "", new Vector2(0f, 255f), new Vector2(340f, 36f)), "upgrade_view.title");
            screen.PointsText = SceneKit.Text(panel, "PointsText", "", new Vector2(0f, 215f), new Vector2(340f, 30f));
            screen.SelectedNameText = SceneKit.Text(panel, "SelectedNameText", "", new Vector2(0f, 150f), new Vector2(340f, 36f));
            screen.SelectedDescriptionText = SceneKit.Text(panel, "SelectedDescriptionText", "", new Vector2(0f, 70f), new Vector2(340f, 110f));
            screen.SelectedLevelDescriptionText = SceneKit.Text(panel, "SelectedLevelDescriptionText", "", new Vector2(0f, -40f), new Vector2(340f, 90f));
            screen.BuyButton = MenuScreens.Button(panel, "BuyUpgradeButton", "upgrade_view.buy", new Vector2(0f, -160f), new Vector2(180f, 44f));
            screen.BackButton = MenuScreens.Button(panel, "UpgradeBackButton", "upgrade_view.back", new Vector2(0f, -240f), new Vector2(180f, 44f));
            // ui keeps the view's GameObject as its upgrade prefab; the changes view below follows
            // the same pattern.
            ui.UpgradePrefab = view.gameObject;

            RectTransform changes = SceneKit.Stretch("UpgradeChangesView", prefabs);
            UpgradeChangesViewScreen changesScreen = changes.gameObject.AddComponent<UpgradeChangesViewScreen>();
            // Uses the same InheritPlayerChoice time scale as the upgrade view.
            changesScreen.ShowTimeScale = TimeScale.InheritPlayerChoice;
            // The changes box is centred, unlike the upgrade panel. Its texts stack from the title
            // at y 175 down to the OK button at y -170, each 520 wide inside the 560-wide box.
            Transform box = SceneKit.Image(changes, "UpgradeChangesPanel", Vector2.zero, new Vector2(560f, 420f), new Color(0.1f, 0.1f, 0.15f)).transform;
            MenuScreens.Localize(SceneKit.Text(box, "Title", "", new Vector2(0f, 175f), new Vector2(520f, 36f)), "upgrade_changes.title");
            changesScreen.NameText = SceneKit.Text(box, "NameText", "", new Vector2(0f, 130f), new Vector2(520f, 32f));
            changesScreen.LevelText = SceneKit.Text(box, "LevelText", "", new Vector2(0f, 95f), new Vector2(520f, 30f));
            changesScreen.LevelDescriptionText = SceneKit.Text(box, "LevelDescriptionText", "", new Vector2(0f, 40f), new Vector2(520f, 70f));
            changesScreen.ChangesText = SceneKit.Text(box, "ChangesText", "", new Vector2(0f, -60f), new Vector2(520f, 120f));
            changesScreen.OkButton = MenuScreens.Button(box, "UpgradeChangesOkButton", "upgrade_changes.ok", new Vector2(0f, -170f), new Vector2(180f, 44f));
            ui.UpgradeChangesViewPrefab = changes.gameObject;

            // The badge sits on the HUD, and its 180 by 44 button fills it exactly.
            RectTransform badge = SceneKit.Ui("Upgrades", hud, new Vector2(540f, -260f), new Vector2(180f, 44f));
            MenuScreens.Button(badge, "UpgradesButton", "upgrade_view.open", Vector2.zero, new Vector2(180f, 44f));
            // At (90, 22), half the badge's width and height, the red circle is centred on the
            // badge's top-right corner. Because it takes no raycasts, clicks on it reach the
            // button underneath.
            Image points = SceneKit.Image(badge, "RemainingUpgradePoints", new Vector2(90f, 22f), new Vector2(30f, 30f), new Color(0.8f, 0.2f, 0.2f));
            points.raycastTarget = false;
            WorldViewUpgrades upgrades = badge.gameObject.AddComponent<WorldViewUpgrades>();
            upgrades.RemainingUpgradePointsParent = points.rectTransform;
            // The count text is a child of the circle and the same 30 by 30 size, so it stays
            // centred on it.
            upgrades.RemainingUpgradePointsText = SceneKit.Text(points.transform, "RemainingUpgradePointsText", "", Vector2.zero, new Vector2(30f, 30f));
        }

        /// <summary>
        /// The weapons manager with its weapons, the HUD's weapon points and weapons bar, and the
        /// prefabs of a weapon point, a bar item and the weapons box.
        /// </summary>
        void BuildWeapons()
        {
            // Like the upgrade manager, this one sits under managers. Its header and description
            // are localisation keys, and its image is a sprite looked up by name.
            AgencyWeaponsManager manager = SceneKit.Add<AgencyWeaponsManager>("AgencyWeaponsManager", managers);
            manager.MessageBoxHeaderKey = "agency_weapons.box.header";
            manager.MessageBoxDescriptionKey = "agency_weapons.box.description";
            manager.MessageBoxImage = SceneKit.Sprite("AgencyWeaponsBoxImage");

            // Each weapon takes a cooldown and a duration, then aspect modifiers from the shared
            // Modifier helper and agency modifiers with one fixed value. Blitz adds Media
            // influence between 0.02 and 0.04 over 5, plus a 0.5 UpgradeEffectIncrease over 10.
            AgencyWeapon blitz = NewWeapon("media_blitz", 10, 10);
            blitz.AspectModifiers.Add(Modifier(AspectType.Media, AspectDataType.Influence, 5, 0.02f, 0.04f));
            blitz.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.UpgradeEffectIncrease, 10, 0.5f));
            AgencyWeapon flag = NewWeapon("false_flag", 15, 10);
            // False flag has two aspect and two agency modifiers. Its Military power range runs
            // from -0.1 to -0.05, with the smaller value first, as in every Modifier call here.
            flag.AspectModifiers.Add(Modifier(AspectType.Military, AspectDataType.Power, 3, -0.1f, -0.05f));
            flag.AspectModifiers.Add(Modifier(AspectType.Politics, AspectDataType.PowerTrend, 3, 0.01f, 0.02f));
            flag.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.MaximumActiveOperations, 10, 1f));
            flag.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.WarfareEntryTime, 10, -0.3f));
            // Market crash has the shortest duration, 7, and its agency modifiers last 7. In the
            // same way, blitz, false flag and think tank give their agency modifiers their own
            // duration of 10.
            AgencyWeapon crash = NewWeapon("market_crash", 20, 7);
            crash.AspectModifiers.Add(Modifier(AspectType.Economy, AspectDataType.Power, 5, -0.1f, -0.05f));
            crash.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.OperationDuration, 7, -0.25f));
            crash.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.WarfarePowerDifference, 7, -0.2f));
            AgencyWeapon tank = NewWeapon("think_tank", 15, 10);
            tank.AspectModifiers.Add(Modifier(AspectType.Science, AspectDataType.Influence, 5, 0.02f, 0.04f));
            tank.AgencyModifiers.Add(WeaponAgencyModifier(AgencyModifierType.UpgradeEffectReduction, 10, 0.5f));
            // The manager's list takes the order added here: blitz, false flag, market crash,
            // think tank.
            manager.AgencyWeapons.AddRange(new[] { blitz, flag, crash, tank });

            // The points mark the agency's global influence (0..1) at which a weapon is won.
            Image strip = SceneKit.Image(hud, "WeaponPoints", new Vector2(0f, -272f), new Vector2(400f, 12f), new Color(0.3f, 0.3f, 0.35f));
            strip.raycastTarget = false;
            // The strip is both the HUD bar and the parent for influence points. Each point prefab
            // below is 400 by 12 like the strip, so a point's slider spans the strip's full width.
            manager.InfluencePointParent = strip.rectTransform;
            manager.WeaponBarParent = SceneKit.Ui("WeaponBar", hud, new Vector2(0f, -320f), new Vector2(400f, 70f));
            // The bar component is added with no fields set; the manager keeps only the bar's
            // RectTransform.
            manager.WeaponBarParent.gameObject.AddComponent<AgencyWeaponsBar>();

            RectTransform point = SceneKit.Ui("WeaponPoint", prefabs, Vector2.zero, new Vector2(400f, 12f));
            // The slider is display-only: it is not interactable, and its handle is the arrow.
            // Unity therefore moves the arrow along the 400-unit width by the slider's value.
            Slider slider = point.gameObject.AddComponent<Slider>();
            slider.interactable = false;
            AgencyWeaponPointUI pointUI = point.gameObject.AddComponent<AgencyWeaponPointUI>();
            // The arrow sits 12 units above the strip's centre line, starts gray, and uses yellow
            // as its ActiveColor.
            pointUI.Arrow = SceneKit.Image(point, "Arrow", new Vector2(0f, 12f), new Vector2(10f, 10f), Color.gray);
            pointUI.Arrow.raycastTarget = false;
            pointUI.ActiveColor = Color.yellow;
            slider.handleRect = pointUI.Arrow.rectTransform;
            manager.InfluencePointPrefab = point.gameObject;

            RectTransform item = SceneKit.Ui("AgencyWeaponItem", prefabs, Vector2.zero, new Vector2(64f, 64f));
            // Each bar item is 64 by 64, which fits the bar's 70-unit height with 3 units to spare
            // top and bottom.
            AgencyWeaponItem weaponItem = item.gameObject.AddComponent<AgencyWeaponItem>();
            // The bar slides its items away with the rest of the HUD.
            weaponItem.ShowablePosition = item.gameObject.AddComponent<ShowableElementPositionUI>();
            // When hidden, an item sits 200 units below its shown place, farther down than the
            // 70-unit bar is tall.
            weaponItem.ShowablePosition.HiddenOffset = new Vector2(0f, -200f);
            // TooltipData is added with no fields set.
            item.gameObject.AddComponent<TooltipData>();
            weaponItem.ButtonImageBackground = SceneKit.Image(item, "Background", Vector2.zero, new Vector2(64f, 64f), new Color(0.3f, 0.3f, 0.3f));
            weaponItem.ButtonImageBackground.raycastTarget = false;
            // The highlight pulses behind the button while the weapon is ready.
            Image highlight = SceneKit.Image(item, "Highlight", Vector2.zero, new Vector2(76f, 76f), Color.white);
            // At 76 wide against the 64-unit images, the highlight shows as a 6-unit rim. It is
            // made after the background and before the foreground, so UGUI sibling order draws it
            // between them.
            highlight.raycastTarget = false;
            weaponItem.ButtonImageForeground = SceneKit.Image(item, "ActivateWeaponButton", Vector2.zero, new Vector2(64f, 64f), Color.white);
            // The background and highlight are not raycast targets, which leaves the foreground
            // image and its activation button to take the item's clicks.
            weaponItem.ActivationButton = weaponItem.ButtonImageForeground.gameObject.AddComponent<Button>();
            weaponItem.ActivationButton.targetGraphic = weaponItem.ButtonImageForeground;
            weaponItem.TweenGraphic = highlight.gameObject.AddComponent<GoTweenSimpleColorGraphic>();
            weaponItem.TweenGraphic.MyGraphic = highlight;
            // The colour tween ping-pongs in 0.8-second legs with Iterations -1. TweenEndColor is
            // white at 0.3 alpha.
            weaponItem.TweenGraphic.ColorData.Duration = 0.8f;
            weaponItem.TweenGraphic.ColorData.Iterations = -1;
            weaponItem.TweenGraphic.ColorData.LoopType = GoLoopType.PingPong;
            weaponItem.TweenEndColor = new Color(1f, 1f, 1f, 0.3f);
            manager.AgencyWeaponItemPrefab = item.gameObject;

            // BuildWeaponsBox reads nothing from the manager; it only stores the box and toggle
            // prefabs.
            BuildWeaponsBox();
        }

        /// <summary>
        /// For id market_crash the keys are weapon.market_crash.name and
        /// weapon.market_crash.description, and the sprite is looked up by the bare id. Unlike
        /// upgrades, weapons are made with new rather than added to scene objects.
        /// </summary>
        static AgencyWeapon NewWeapon(string id, int cooldown, int duration)
        {
            return new AgencyWeapon
            {
                NameKey = "weapon." + id + ".name",
                DescriptionKey = "weapon." + id + ".description",
                Image = SceneKit.Sprite(id),
                TotalCooldown = cooldown,
                TotalDuration = duration
            };
        }

        /// <summary>
        /// Min and max are both value, so the change is fixed. WarfareEntryTime with -0.3 over 10
        /// gives a range of -0.3 to -0.3, and days becomes the modifier's Duration.
        /// </summary>
        static AgencyModifier WeaponAgencyModifier(AgencyModifierType type, int days, float value)
        {
            return new AgencyModifier { Type = type, Duration = days, TotalChangeRange = new RangeFloat(value, value) };
        }

        /// <summary>The weapons box: a message box with one toggle per weapon and the selected weapon's texts.</summary>
        void BuildWeaponsBox()
        {
            // MessageBoxPrefab supplies the panel, image and text. The image is moved to the top
            // left and the text beside it.
            AgencyWeaponsMessageBox box = MessageBoxPrefab<AgencyWeaponsMessageBox>("AgencyWeaponsBox", new Vector2(700f, 480f));
            RectTransform panel = box.Panel;
            // On the 700-wide panel the image spans x -320 to -220 and the text -200 to 320. That
            // leaves a 20-unit gap between them, with both inside the panel's -350 to 350.
            box.Image.rectTransform.anchoredPosition = new Vector2(-270f, 150f);
            box.Image.rectTransform.sizeDelta = new Vector2(100f, 100f);
            box.Text.rectTransform.anchoredPosition = new Vector2(60f, 140f);
            box.Text.rectTransform.sizeDelta = new Vector2(520f, 70f);
            // Below them run the toggle row at y 60, the selected name at -20 and its description
            // at -95, each nearly the panel's full width.
            box.WeaponToggleGroup = SceneKit.Ui("WeaponToggleGroup", panel, new Vector2(0f, 60f), new Vector2(660f, 40f)).gameObject.AddComponent<ToggleGroup>();
            box.SelectedWeaponNameText = SceneKit.Text(panel, "SelectedWeaponNameText", "", new Vector2(0f, -20f), new Vector2(640f, 34f));
            box.SelectedWeaponDescriptionText = SceneKit.Text(panel, "SelectedWeaponDescriptionText", "", new Vector2(0f, -95f), new Vector2(640f, 90f));
            ui.AgencyWeaponsBoxPrefab = box.gameObject;

            // The toggle prefab starts with an empty label and lives under prefabs.
            Toggle toggle = SceneKit.Toggle(prefabs, "WeaponToggle", "", Vector2.zero, null);
            AgencyWeaponToggle weaponToggle = toggle.gameObject.AddComponent<AgencyWeaponToggle>();
            weaponToggle.Toggle = toggle;
            // These casts need SceneKit.Toggle to build Image graphics; any other Graphic type
            // throws an InvalidCastException here.
            weaponToggle.ToggleBackgroundImage = (Image)toggle.targetGraphic;
            weaponToggle.ToggleForegroundImage = (Image)toggle.graphic;
            // Find needs a child named Label directly under the toggle; without one, GetComponent
            // is called on null and throws.
            weaponToggle.WeaponNameText = toggle.transform.Find("Label").GetComponent<Text>();
            // The used-up mark sits 85 units left of centre and starts disabled, so it shows only
            // once enabled.
            weaponToggle.UsedUpImage = SceneKit.Image(toggle.transform, "UsedUp", new Vector2(-85f, 0f), new Vector2(20f, 20f), Color.gray);
            weaponToggle.UsedUpImage.enabled = false;
            box.WeaponTogglePrefabItem = toggle.gameObject;
        }
    }
}
