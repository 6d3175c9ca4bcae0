/*
 * Builds the operations part of the gameplay scene in code. BuildOperations creates the
 * OperationManager under managers, adds the resolve-all and info buttons to the HUD and makes them
 * slide with the HUD's other elements. It then fills the manager's template list and hands the
 * region view, operation completed box and info screen prefabs to ui. OpTemplate and OpOutcome
 * register each object as they create it, and the closing loop of BuildOperationTemplates gives
 * every template registered before it a resource condition. Two nested components act at runtime:
 * one lays out and names list entries, the other forwards pointer-enter to the operation entry.
 */
using System;
using Advance.Unity.GoTweenExtension;
using Advance.Unity.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Aspects;
using Agenda.Operations;
using Agenda.Operations.Conditions;
using Agenda.Timing;
using Agenda.Views;
using Agenda.Views.OperationSelect;
using Agenda.Views.RegionView;
using Agenda.Views.WorldView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// Operations and the region view: the operation manager with its templates, the HUD's resolve-all
    /// and info buttons, the region view prefab (region texts, graphs and tags; the operation tabs, list
    /// and setup panel), the list item, the operation completed box and the info screen.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>
        /// A dark, nearly opaque fill (alpha 0.95) shared by the region panel, the operations list
        /// panel, the setup panel and the info panel.
        /// </summary>
        static readonly Color OpPanelColor = new Color(0.1f, 0.1f, 0.13f, 0.95f);

        /// <summary>
        /// The steps run in dependency order: the manager must exist before its buttons and
        /// templates are attached. The HUD must already carry a WorldViewAgenda, because the loop
        /// below adds to its Elements.
        /// </summary>
        partial void BuildOperations()
        {
            OperationManager manager = SceneKit.Add<OperationManager>("OperationManager", managers);
            manager.IsUsingRiskForOutcomeChances = true;
            manager.ResolveAllButton = MenuScreens.Button(hud, "ResolveAllButton", "hud.resolve_all", new Vector2(540f, -320f), new Vector2(180f, 40f));
            manager.ResolveAllButton.interactable = false;
            SceneKit.Wire(manager.ResolveAllButton.onClick, manager.ResolveAllOperations);
            OpTip(manager.ResolveAllButton.gameObject, "tooltip.resolve_all");
            // OpenInfoScreenOnClick goes on the button's own object, and its Button field is taken
            // from that same object.
            OpenInfoScreenOnClick info = MenuScreens.Button(hud, "InfoButton", "hud.info", new Vector2(540f, -200f), new Vector2(180f, 40f)).gameObject.AddComponent<OpenInfoScreenOnClick>();
            info.Button = info.GetComponent<Button>();
            info.TopicType = InfoTopicType.Influence;
            OpTip(info.gameObject, "tooltip.info");
            // Both buttons get a slide with HiddenOffset (0, -200) and join
            // WorldViewAgenda.Elements. WorldViewAgenda.Hide and Show then move them with the rest
            // of the HUD through HideTimed and ShowTimed. The array mixes two component types only
            // to reach their gameObject.
            foreach (Component button in new Component[] { manager.ResolveAllButton, info })
            {
                ShowableElementPositionUI slide = button.gameObject.AddComponent<ShowableElementPositionUI>();
                slide.HiddenOffset = new Vector2(0f, -200f);
                hud.GetComponent<WorldViewAgenda>().Elements.Add(slide);
            }

            // Templates go into manager.OperationTemplates; the three prefabs below are only
            // assigned to ui here.
            BuildOperationTemplates(manager);
            ui.RegionViewPrefab = RegionViewPrefab();
            // The completed box is made at 600 by 320, and ui keeps its GameObject.
            ui.OperationCompletedBoxPrefab = MessageBoxPrefab<OperationCompletedBox>("OperationCompletedBox", new Vector2(600f, 320f)).gameObject;
            ui.InfoScreenPrefab = InfoScreenPrefab();
        }

        /// <summary>
        /// One operation per aspect for regions with a branch, one more per aspect but Science that an
        /// upgrade of its aspect opens (two for Media, one per upgrade), and the branch opening for the regions without one. Between
        /// them they carry each kind of condition, a parameter whose options add cost and outcomes,
        /// and success and failure outcomes with modifiers, tags, exposure, rewards, upgrade points
        /// and the branch opening. Every template also gets a resource condition.
        /// </summary>
        void BuildOperationTemplates(OperationManager manager)
        {
            // All templates live as GameObjects under one Operations object beneath prefabs.
            Transform parent = SceneKit.Obj("Operations", prefabs).transform;

            // Casting Enum.GetValues puts the branch opening in every aspect's category; each
            // other template here names a single aspect.
            Operation open = OpTemplate(manager, parent, "OpenBranch", "open_branch", new ResourceCost { Money = 20, Connections = 10 }, 2, 3,
                (AspectType[])Enum.GetValues(typeof(AspectType)));
            // OpTemplate sets NeedsBranch to true, and this is the only template here that clears
            // it.
            open.NeedsBranch = false;
            open.DifficultyType = OperationDifficultyType.Easy;
            // Offered only next to a branch: any influence there will do.
            open.gameObject.AddComponent<OperationInfluenceNeighbouringCondition>().IsHiding = true;
            OperationOutcome opened = OpOutcome(open, "open_branch.success", true, 3f, 0.02f, 0.04f);
            // No other outcome in this file sets OpenBranch, so this success is the only way these
            // templates open a branch.
            opened.OpenBranch = true;
            opened.ChanceByMilitaryPower = 0.5f;
            opened.Modifiers.Add(Modifier(AspectType.Economy, AspectDataType.Influence, 5, 0.05f, 0.1f));
            // BribeOfficials' OperationTagNotPresent checks for the investigation tag. This
            // failure adds it, and so do the bribe's failure and every upgraded operation's
            // failure.
            OpOutcome(open, "open_branch.fail", false, 1f, 0.05f, 0.08f).AddingRegionTags.Add("investigation");

            Operation market = OpTemplate(manager, parent, "MarketManipulation", "market_manipulation", new ResourceCost { Money = 15 }, 1, 2, AspectType.Economy);
            market.DifficultyType = OperationDifficultyType.Easy;
            OperationOutcome profit = OpOutcome(market, "market_manipulation.success", true, 3f, 0.01f, 0.02f);
            // Reward can be written directly because OpOutcome always creates it as a new
            // ResourceCost.
            profit.Reward.Money = 30;
            profit.UpgradePointsGained = 1;
            profit.Modifiers.Add(Modifier(AspectType.Economy, AspectDataType.Influence, 4, 0.08f, 0.12f));
            OpOutcome(market, "market_manipulation.fail", false, 1f, 0.03f, 0.05f).Modifiers.Add(Modifier(AspectType.Economy, AspectDataType.Power, 3, 0.05f, 0.05f));

            // BribeOfficials keeps OpTemplate's Medium difficulty, as SmearCampaign and the
            // upgraded templates do.
            Operation bribe = OpTemplate(manager, parent, "BribeOfficials", "bribe_officials", new ResourceCost { Connections = 10 }, 2, 2, AspectType.Politics);
            bribe.gameObject.AddComponent<OperationTagNotPresent>().Tags.Add("investigation");
            OpOutcome(bribe, "bribe_officials.success", true, 2f, 0.01f, 0.03f).Modifiers.Add(Modifier(AspectType.Politics, AspectDataType.Influence, 5, 0.05f, 0.1f));
            OpOutcome(bribe, "bribe_officials.fail", false, 1f, 0.04f, 0.06f).AddingRegionTags.Add("investigation");
            // The parameter gets two options, modest and generous; modest sets only its ValueKey.
            OperationParameter amount = new OperationParameter { NameKey = "operations.bribe_officials.amount.name", DescriptionKey = "operations.bribe_officials.amount.description" };
            amount.Options.Add(new OperationParameterOption { ValueKey = "operations.bribe_officials.amount.modest" });
            // Generous carries an extra Cost of Money 25 and its own outcomes. These are built
            // with a null operation, so they go to the option and not to bribe.Outcomes.
            OperationParameterOption generous = new OperationParameterOption { ValueKey = "operations.bribe_officials.amount.generous", Cost = new ResourceCost { Money = 25 } };
            OperationOutcome bought = OpOutcome(null, "bribe_officials.generous", true, 2f, 0.01f, 0.02f);
            bought.Modifiers.Add(Modifier(AspectType.Politics, AspectDataType.Influence, 5, 0.1f, 0.15f));
            generous.Outcomes.Add(bought);
            // Shares the failure's identifier, so a caught generous bribe adds this exposure to it.
            generous.Outcomes.Add(OpOutcome(null, "bribe_officials.fail", false, 0f, 0.02f, 0.03f));
            amount.Options.Add(generous);
            bribe.Parameters.Add(amount);

            Operation militia = OpTemplate(manager, parent, "ArmMilitia", "arm_militia", new ResourceCost { Money = 10, Force = 15 }, 2, 3, AspectType.Military);
            militia.DifficultyType = OperationDifficultyType.Hard;
            // Only the Military field of this power condition is set, to 0.1.
            militia.gameObject.AddComponent<OperationPowerCondition>().Military = 0.1f;
            OperationOutcome armed = OpOutcome(militia, "arm_militia.success", true, 2f, 0.02f, 0.04f);
            armed.Modifiers.Add(Modifier(AspectType.Military, AspectDataType.Influence, 5, 0.1f, 0.15f));
            // The unrest tag added on success is the tag SmearCampaign requires through
            // OperationTagPresent.
            armed.AddingRegionTags.Add("unrest");
            OpOutcome(militia, "arm_militia.fail", false, 1f, 0.05f, 0.08f).Modifiers.Add(Modifier(AspectType.Military, AspectDataType.PowerTrend, 3, 0.01f, 0.02f));

            // Outcomes[0] is the success, because UpgradedOpTemplate adds the success before the
            // failure. So StealResearch's success gains 2 upgrade points.
            UpgradedOpTemplate(manager, parent, "StealResearch", "steal_research", new ResourceCost { Technology = 10 }, AspectType.Science, "research").Outcomes[0].UpgradePointsGained = 2;
            // With StealResearch these make six upgrade-gated templates: one each for Science,
            // Economy, Politics and Military, and two for Media. Each is tied to the upgrade
            // identifier in its last argument.
            UpgradedOpTemplate(manager, parent, "HostileTakeover", "hostile_takeover", new ResourceCost { Money = 20 }, AspectType.Economy, "funding");
            UpgradedOpTemplate(manager, parent, "RigElection", "rig_election", new ResourceCost { Connections = 15 }, AspectType.Politics, "lobbying");
            UpgradedOpTemplate(manager, parent, "CovertStrike", "covert_strike", new ResourceCost { Force = 15 }, AspectType.Military, "training");
            UpgradedOpTemplate(manager, parent, "Broadcast", "broadcast", new ResourceCost { Information = 20 }, AspectType.Media, "propaganda");
            UpgradedOpTemplate(manager, parent, "PlantStory", "plant_story", new ResourceCost { Information = 15 }, AspectType.Media, "spin");

            Operation smear = OpTemplate(manager, parent, "SmearCampaign", "smear_campaign", new ResourceCost { Information = 10 }, 1, 2, AspectType.Media);
            smear.gameObject.AddComponent<OperationInfluenceCondition>().MediaInfluence = 0.05f;
            smear.gameObject.AddComponent<OperationTagPresent>().Tags.Add("unrest");
            OperationOutcome smeared = OpOutcome(smear, "smear_campaign.success", true, 2f, 0.01f, 0.02f);
            smeared.Modifiers.Add(Modifier(AspectType.Media, AspectDataType.Influence, 4, 0.08f, 0.12f));
            // Success removes the unrest tag that the template's own OperationTagPresent asks for.
            // Among these templates, only an ArmMilitia success adds that tag again.
            smeared.RemovingRegionTags.Add("unrest");
            OpOutcome(smear, "smear_campaign.fail", false, 1f, 0.05f, 0.07f).Modifiers.Add(Modifier(AspectType.Media, AspectDataType.Power, 3, 0.03f, 0.05f));

            // This loop must stay after every OpTemplate call. Each template registered by now
            // gets an OperationResourceCondition whose Cost is built from the template's own Cost;
            // a template added later would get none.
            foreach (Operation template in manager.OperationTemplates)
            {
                template.gameObject.AddComponent<OperationResourceCondition>().Cost = new ResourceCost(template.Cost);
            }

            // The templates of the tags the outcomes add, beside the world's own.
            regionTags.RegionTags.Add(Tag("investigation", 20));
            regionTags.RegionTags.Add(Tag("unrest", 30));
        }

        /// <summary>
        /// Creates a template object named name under parent, with Medium difficulty, NeedsBranch
        /// true and IsAutoresolving false, and registers it with the manager in call order. Text
        /// keys derive from key and sprites from name. For example, "market_manipulation" gives
        /// "operations.market_manipulation.name", ".short" and ".description", and
        /// "MarketManipulation" gives sprites "MarketManipulationIcon",
        /// "MarketManipulationIconHighlight" and so on.
        /// </summary>
        Operation OpTemplate(OperationManager manager, Transform parent, string name, string key, ResourceCost cost, int planning, int execution, params AspectType[] categories)
        {
            Operation operation = SceneKit.Add<Operation>(name, parent);
            operation.NameKey = "operations." + key + ".name";
            operation.ShortDescriptionKey = "operations." + key + ".short";
            operation.DescriptionKey = "operations." + key + ".description";
            operation.Icon = SceneKit.Sprite(name + "Icon");
            operation.IconHighlight = SceneKit.Sprite(name + "IconHighlight");
            operation.IconBackground = SceneKit.Sprite(name + "IconBackground");
            operation.Image = SceneKit.Sprite(name + "Image");
            operation.SuccessImage = SceneKit.Sprite(name + "Success");
            operation.FailImage = SceneKit.Sprite(name + "Fail");
            operation.Cost = cost;
            operation.PlanningDuration = planning;
            operation.ExecutionDuration = execution;
            // Callers override this default afterwards, as the Easy and Hard templates do.
            operation.DifficultyType = OperationDifficultyType.Medium;
            operation.Categories.AddRange(categories);
            operation.NeedsBranch = true;
            operation.IsAutoresolving = false;
            manager.OperationTemplates.Add(operation);
            return operation;
        }

        /// <summary>
        /// An operation of one aspect that the upgrade of that aspect opens: influence on success, an
        /// investigation on failure.
        /// </summary>
        Operation UpgradedOpTemplate(OperationManager manager, Transform parent, string name, string key, ResourceCost cost, AspectType aspect, string upgrade)
        {
            // Every upgraded template plans for 1, executes for 2 and belongs to its single
            // aspect.
            Operation operation = OpTemplate(manager, parent, name, key, cost, 1, 2, aspect);
            OperationUpgradeCondition upgraded = operation.gameObject.AddComponent<OperationUpgradeCondition>();
            upgraded.Identifier = upgrade;
            upgraded.MinLevel = 1;
            OpOutcome(operation, key + ".success", true, 2f, 0.01f, 0.02f).Modifiers.Add(Modifier(aspect, AspectDataType.Influence, 4, 0.08f, 0.12f));
            OpOutcome(operation, key + ".fail", false, 1f, 0.04f, 0.06f).AddingRegionTags.Add("investigation");
            return operation;
        }

        /// <summary>An outcome with its texts, weight and exposure range, added to the operation when given.</summary>
        static OperationOutcome OpOutcome(Operation operation, string key, bool success, float chance, float exposureMin, float exposureMax)
        {
            // The operation prefix goes into the text keys but not into Identifier.
            // "bribe_officials.fail" gets NameKey "operations.bribe_officials.fail.name" and
            // Identifier "bribe_officials.fail". Every outcome built here has
            // IsUsedInChangeCalculation set.
            OperationOutcome outcome = new OperationOutcome
            {
                Identifier = key, IsSuccess = success, Chance = chance, IsUsedInChangeCalculation = true,
                NameKey = "operations." + key + ".name", DescriptionKey = "operations." + key + ".description",
                ExposureAmount = new RangeFloat(exposureMin, exposureMax), Reward = new ResourceCost()
            };
            // A null operation leaves the outcome unattached, so a parameter option can hold it.
            if (operation != null)
            {
                operation.Outcomes.Add(outcome);
            }
            return outcome;
        }

        /// <summary>
        /// The region view: RegionViewScreen and OperationSelectScreen on one always-active root. The left
        /// panel holds the region's texts, its influence and power graphs and its tags; the right side the
        /// aspect tabs, the operation list and the setup panel of the chosen operation.
        /// </summary>
        GameObject RegionViewPrefab()
        {
            // The root is stretched under prefabs and carries both screens, so each can reach the
            // other through the references set next.
            RectTransform root = SceneKit.Stretch("RegionView", prefabs);
            RegionViewScreen view = root.gameObject.AddComponent<RegionViewScreen>();
            OperationSelectScreen select = root.gameObject.AddComponent<OperationSelectScreen>();
            view.OperationSelectScreen = select;
            view.ShowTimeScale = TimeScale.InheritPlayerChoice;
            select.RegionView = view;
            // The chained assignment gives show and hide the same 0.5 seconds on both screens.
            view.ShowableElementsShowTime = view.ShowableElementsHideTime = 0.5f;
            select.ShowableElementsShowTime = select.ShowableElementsHideTime = 0.5f;
            select.BackgroundFadeDuration = 0.3f;

            // RegionInfo and OperationSelect are two stretched children of the root: the Content
            // of the region view and of the operation select screen respectively.
            RectTransform regionInfo = SceneKit.Stretch("RegionInfo", root);
            view.Content = regionInfo.gameObject;
            Transform panel = SceneKit.Image(regionInfo, "RegionPanel", new Vector2(-420f, 0f), new Vector2(420f, 720f), OpPanelColor).transform;
            view.RegionNameText = SceneKit.Text(panel, "RegionNameText", "", new Vector2(0f, 320f), new Vector2(400f, 36f));
            view.RegionTaglineText = SceneKit.Text(panel, "RegionTaglineText", "", new Vector2(0f, 288f), new Vector2(400f, 26f));
            view.RegionDescriptionText = SceneKit.Text(panel, "RegionDescriptionText", "", new Vector2(0f, 240f), new Vector2(400f, 64f));
            // RegionPartsPerType gets four entries in this order: influence graphs, power graphs,
            // then the setup panel and the operations panel added further down. The out arguments
            // write the info buttons straight into the view's fields.
            view.RegionPartsPerType.Add(OpGraphs(panel, "Influence", -20f, out view.InfluenceInfoButton));
            view.RegionPartsPerType.Add(OpGraphs(panel, "Power", 130f, out view.PowerInfoButton));

            RegionViewTags tags = SceneKit.Ui("Tags", panel, new Vector2(0f, -190f), new Vector2(400f, 120f)).gameObject.AddComponent<RegionViewTags>();
            MenuScreens.Localize(SceneKit.Text(tags.transform, "Title", "", new Vector2(0f, 48f), new Vector2(400f, 24f)), "region_view.tags");
            tags.List = SceneKit.Ui("TagList", tags.transform, new Vector2(0f, 18f), new Vector2(400f, 0f)).gameObject.AddComponent<VerticalLayoutGroup>();
            // The tag item template is made under prefabs, not under the list. Its Step of (0,
            // -42) puts the entry with sibling index 2 at (0, -84): 40 units of height plus a
            // 2-unit gap per step.
            RectTransform tag = SceneKit.Ui("TagItem", prefabs, Vector2.zero, new Vector2(400f, 40f));
            tag.gameObject.AddComponent<ListEntryPlacement>().Step = new Vector2(0f, -42f);
            RegionViewTagItem tagItem = tag.gameObject.AddComponent<RegionViewTagItem>();
            tagItem.Name = SceneKit.Text(tag, "Name", "", new Vector2(0f, 9f), new Vector2(400f, 20f));
            tagItem.Description = SceneKit.Text(tag, "Description", "", new Vector2(0f, -10f), new Vector2(400f, 20f));
            tags.TagPrefab = tag.gameObject;
            view.Tags = tags;

            // The back, previous and next buttons sit 130 units apart along the panel's bottom
            // row.
            view.BackButton = MenuScreens.Button(panel, "BackButton", "region_view.back", new Vector2(-130f, -320f), new Vector2(120f, 40f));
            view.PreviousRegionButton = MenuScreens.Button(panel, "PreviousRegionButton", "region_view.previous", new Vector2(0f, -320f), new Vector2(120f, 40f));
            view.NextRegionButton = MenuScreens.Button(panel, "NextRegionButton", "region_view.next", new Vector2(130f, -320f), new Vector2(120f, 40f));

            RectTransform operations = SceneKit.Stretch("OperationSelect", root);
            select.Content = operations.gameObject;
            // The dimming background spans x -220 to 640 and takes no raycasts, so clicks reach
            // the panels and tabs over it.
            select.Background = SceneKit.Image(operations, "Background", new Vector2(210f, 0f), new Vector2(860f, 720f), new Color(0f, 0f, 0f, 0.6f));
            select.Background.raycastTarget = false;
            ToggleGroup tabs = SceneKit.Ui("Tabs", operations, new Vector2(140f, 320f), new Vector2(650f, 36f)).gameObject.AddComponent<ToggleGroup>();
            foreach (AspectType aspect in Enum.GetValues(typeof(AspectType)))
            {
                // Tabs sit 130 units apart starting at x -260, so aspect index 2 lands at 0.
                // Labels are localized from the lower-cased aspect name, for example
                // "aspect.economy.name".
                int i = (int)aspect;
                Toggle tab = SceneKit.Toggle(tabs.transform, "Tab_" + aspect, "", new Vector2(-260f + 130f * i, 0f), tabs);
                ((RectTransform)tab.transform).sizeDelta = new Vector2(124f, 34f);
                tab.graphic.rectTransform.anchoredPosition = new Vector2(-50f, 0f);
                MenuScreens.Localize(tab.GetComponentInChildren<Text>(true), "aspect." + aspect.ToString().ToLower() + ".name");
                // Only the tab of the aspect with value 0 starts on.
                tab.isOn = i == 0;
                // This is a persistent listener with the aspect's name as its string argument.
                // onValueChanged fires when a toggle switches off as well as on, so SwitchTab is
                // also called for the tab being left.
                UnityEventTools.AddStringPersistentListener(tab.onValueChanged, select.SwitchTab, aspect.ToString());
                // TogglesPerAspect and AspectBackgrounds are filled in enum order, so a list index
                // equals the aspect's value. The tab's target graphic must be an Image for the
                // cast to work.
                select.TogglesPerAspect.Add(tab);
                select.AspectBackgrounds.Add((Image)tab.targetGraphic);
                Image icon = SceneKit.Image(tab.transform, "Icon", new Vector2(50f, 0f), new Vector2(14f, 14f), Color.white);
                icon.raycastTarget = false;
                // Each tab icon pulses between white and 20 % alpha in 0.5-second ping-pong steps
                // with Iterations -1, and the tweens are collected in AvailableGraphics.
                GoTweenSimpleColorGraphic flash = icon.gameObject.AddComponent<GoTweenSimpleColorGraphic>();
                flash.MyGraphic = icon;
                flash.ColorData = new ColorData { From = Color.white, To = new Color(1f, 1f, 1f, 0.2f), Duration = 0.5f, Iterations = -1, LoopType = GoLoopType.PingPong };
                select.AvailableGraphics.Add(flash);
                OpTip(tab.gameObject, "tooltip.tab." + aspect.ToString().ToLower());
            }
            MenuScreens.Localize(SceneKit.Text(operations, "RunningTitle", "", new Vector2(560f, 334f), new Vector2(140f, 20f)), "region_view.running");
            // The maximum operations text sits just under the localized running title, both at x
            // 560.
            select.MaximumOperationsText = SceneKit.Text(operations, "MaximumOperationsText", "", new Vector2(560f, 312f), new Vector2(140f, 24f));

            select.OperationSetupScreen = OpSetupScreen(operations);
            view.RegionPartsPerType.Add(select.OperationSetupScreen.gameObject);

            Image list = SceneKit.Image(operations, "OperationsPanel", new Vector2(0f, -20f), new Vector2(380f, 640f), OpPanelColor);
            ScrollRect scroll = SceneKit.Ui("OperationsScroll", list.transform, Vector2.zero, new Vector2(380f, 560f)).gameObject.AddComponent<ScrollRect>();
            // The scrollbar is centred at x 185, so its 10-unit width ends at the 190 right edge
            // of the 380-wide scroll area.
            scroll.verticalScrollbar = SceneKit.Ui("Scrollbar", scroll.transform, new Vector2(185f, 0f), new Vector2(10f, 560f)).gameObject.AddComponent<Scrollbar>();
            // The list is created empty with zero height; entries made from ListItemPrefab are
            // positioned by their ListEntryPlacement.
            select.OperationsList = SceneKit.Ui("OperationsList", scroll.transform, new Vector2(0f, 240f), new Vector2(360f, 0f)).gameObject.AddComponent<VerticalLayoutGroup>();
            select.OperationsScroll = scroll;
            select.ListItemPrefab = OpListItemPrefab();
            // At y -295 the 40-unit button spans -315 to -275, above the panel's bottom edge at
            // -320.
            view.ResolveRegionOperationsButton = MenuScreens.Button(list.transform, "ResolveRegionOperationsButton", "region_view.resolve_all", new Vector2(0f, -295f), new Vector2(300f, 40f));
            view.RegionPartsPerType.Add(list.gameObject);
            return root.gameObject;
        }

        /// <summary>A titled group of five graph rows, one per aspect, with the info button of its topic.</summary>
        static GameObject OpGraphs(Transform parent, string topic, float y, out Button infoButton)
        {
            // Rows step 25 units down from y 35 in aspect order: index 0 is at 35 and index 4 at
            // -65, below the title and "?" button at 62.
            RectTransform group = SceneKit.Ui(topic + "Graphs", parent, new Vector2(0f, y), new Vector2(400f, 150f));
            MenuScreens.Localize(SceneKit.Text(group, "Title", "", new Vector2(-40f, 62f), new Vector2(300f, 24f)), "region_view." + topic.ToLower());
            infoButton = SceneKit.Button(group, topic + "InfoButton", "?", new Vector2(170f, 62f), new Vector2(36f, 24f));
            OpTip(infoButton.gameObject, "tooltip." + topic.ToLower());
            foreach (AspectType aspect in Enum.GetValues(typeof(AspectType)))
            {
                RectTransform row = SceneKit.Ui(topic + "_" + aspect, group, new Vector2(0f, 35f - 25f * (int)aspect), new Vector2(400f, 22f));
                MenuScreens.Localize(SceneKit.Text(row, "Name", "", new Vector2(-140f, 0f), new Vector2(110f, 22f)), "aspect." + aspect.ToString().ToLower() + ".name");
                Slider bar = SceneKit.Slider(row, "Bar", new Vector2(10f, 0f));
                bar.interactable = false;
                Text value = SceneKit.Text(row, "Value", "", new Vector2(140f, 0f), new Vector2(50f, 22f));
                Image trend = SceneKit.Image(row, "Trend", new Vector2(180f, 0f), new Vector2(16f, 16f), Color.white);
                // Only the exact topic "Power" builds power graphs; any other topic string builds
                // influence graphs.
                if (topic == "Power")
                {
                    RegionViewPowerGraph graph = row.gameObject.AddComponent<RegionViewPowerGraph>();
                    graph.Aspect = aspect;
                    graph.Bar = bar;
                    graph.Text = value;
                    graph.TrendArrowImage = trend;
                    // The power row adds a second, non-interactive AllyBar 10 units below the main
                    // bar. DesiredPowerTweenColor pulses its fill Image between white and yellow
                    // in 0.5-second ping-pong steps.
                    graph.BarAllyCondition = SceneKit.Slider(row, "AllyBar", new Vector2(10f, -10f));
                    graph.BarAllyCondition.interactable = false;
                    graph.DesiredPowerTweenColor = graph.BarAllyCondition.gameObject.AddComponent<GoTweenSimpleColorGraphic>();
                    graph.DesiredPowerTweenColor.MyGraphic = graph.BarAllyCondition.fillRect.GetComponent<Image>();
                    graph.DesiredPowerTweenColor.ColorData = new ColorData { From = Color.white, To = Color.yellow, Duration = 0.5f, Iterations = -1, LoopType = GoLoopType.PingPong };
                }
                else
                {
                    RegionViewInfluenceGraph graph = row.gameObject.AddComponent<RegionViewInfluenceGraph>();
                    graph.Aspect = aspect;
                    graph.Bar = bar;
                    graph.Text = value;
                    graph.TrendArrowImage = trend;
                }
            }
            return group.gameObject;
        }

        /// <summary>The setup panel of the chosen operation: texts, image, durations, chance, cost, parameters and the start button.</summary>
        OperationSetupScreen OpSetupScreen(Transform parent)
        {
            // The setup panel is centred at x 420, to the right of the operations panel: that
            // panel spans -190 to 190, and this one spans 220 to 620.
            OperationSetupScreen setup = SceneKit.Ui("OperationSetup", parent, new Vector2(420f, -20f), new Vector2(400f, 640f)).gameObject.AddComponent<OperationSetupScreen>();
            Transform panel = SceneKit.Image(setup.transform, "Panel", Vector2.zero, new Vector2(400f, 640f), OpPanelColor).transform;
            setup.Panel = panel.gameObject;
            setup.NameText = SceneKit.Text(panel, "NameText", "", new Vector2(0f, 290f), new Vector2(380f, 32f));
            setup.Image = SceneKit.Image(panel, "Image", new Vector2(0f, 200f), new Vector2(360f, 130f), Color.white);
            // Overlay is a clear child image the same size as Image, laid over it, and takes no
            // raycasts.
            setup.ImageOverlay = SceneKit.Image(setup.Image.transform, "Overlay", Vector2.zero, new Vector2(360f, 130f), Color.clear);
            setup.ImageOverlay.raycastTarget = false;
            setup.DescriptionText = SceneKit.Text(panel, "DescriptionText", "", new Vector2(0f, 100f), new Vector2(380f, 64f));
            setup.PlanningDurationText = SceneKit.Text(panel, "PlanningDurationText", "", new Vector2(0f, 55f), new Vector2(380f, 24f));
            setup.ExecutionDurationText = SceneKit.Text(panel, "ExecutionDurationText", "", new Vector2(0f, 30f), new Vector2(380f, 24f));
            setup.ChanceText = SceneKit.Text(panel, "ChanceText", "", new Vector2(0f, 5f), new Vector2(380f, 24f));
            MenuScreens.Localize(SceneKit.Text(panel, "CostTitle", "", new Vector2(-150f, -35f), new Vector2(80f, 24f)), "region_view.cost");
            foreach (AspectType aspect in Enum.GetValues(typeof(AspectType)))
            {
                // Cost entries step 60 units from x -80, so index 0 is at -80 and index 4 at 160.
                // They are added to Costs in enum order.
                setup.Costs.Add(OpCost(panel, "SetupCost_" + aspect, aspect, new Vector2(-80f + 60f * (int)aspect, -35f)));
            }
            setup.ParameterParent = SceneKit.Ui("Parameters", panel, new Vector2(0f, -120f), new Vector2(380f, 110f));

            // The parameter item and the option toggle are both templates made under prefabs.
            // Parameter items stack 110 units apart, which is their own height.
            RectTransform item = SceneKit.Ui("ParameterItem", prefabs, Vector2.zero, new Vector2(380f, 110f));
            item.gameObject.AddComponent<ListEntryPlacement>().Step = new Vector2(0f, -110f);
            setup.ParameterItemPrefab = item.gameObject.AddComponent<OperationSelectParameterItem>();
            setup.ParameterItemPrefab.Name = SceneKit.Text(item, "Name", "", new Vector2(0f, 40f), new Vector2(360f, 24f));
            setup.ParameterItemPrefab.Description = SceneKit.Text(item, "Description", "", new Vector2(0f, 15f), new Vector2(360f, 24f));
            setup.ParameterItemPrefab.OptionGroup = SceneKit.Ui("Options", item, new Vector2(-95f, -20f), new Vector2(380f, 30f)).gameObject.AddComponent<ToggleGroup>();
            Toggle option = SceneKit.Toggle(prefabs, "Option", "", Vector2.zero, null);
            ListEntryPlacement optionPlacement = option.gameObject.AddComponent<ListEntryPlacement>();
            optionPlacement.Step = new Vector2(190f, 0f);
            // Options step 190 units to the right and are named Option_0, Option_1 and so on, so
            // the bribe's two options fit side by side in the 380-wide row.
            optionPlacement.IndexPrefix = "Option_";
            setup.ParameterItemPrefab.OptionPrefab = option.gameObject;

            setup.StartOperationButton = MenuScreens.Button(panel, "StartOperationButton", "region_view.start", new Vector2(0f, -280f), new Vector2(240f, 44f));
            return setup;
        }

        /// <summary>
        /// The list entry: one object carrying OperationSelectItem and RegionViewOperationItemShort; the
        /// entry itself is the select button. Costs show before the start, state, progress and the resolve
        /// button after it.
        /// </summary>
        GameObject OpListItemPrefab()
        {
            // The entry root is an 80-high Image stepped 85 apart, leaving a 5-unit gap, and it is
            // itself the select button's target graphic.
            Image root = SceneKit.Image(prefabs, "OperationItem", Vector2.zero, new Vector2(360f, 80f), new Color(0.2f, 0.2f, 0.25f));
            root.gameObject.AddComponent<ListEntryPlacement>().Step = new Vector2(0f, -85f);
            OperationSelectItem item = root.gameObject.AddComponent<OperationSelectItem>();
            root.gameObject.AddComponent<OperationItemPointerEnter>();
            RegionViewOperationItemShort running = root.gameObject.AddComponent<RegionViewOperationItemShort>();
            item.Background = root;
            item.SelectButton = root.gameObject.AddComponent<Button>();
            item.SelectButton.targetGraphic = root;
            RectTransform slide = SceneKit.Stretch("Slide", root.transform);
            // Everything visible lies under Slide, whose ShowableElementPositionUI moves it 40
            // units to the left when hidden, over 0.3 seconds.
            item.ShowableElement = slide.gameObject.AddComponent<ShowableElementPositionUI>();
            item.ShowableElement.HiddenOffset = new Vector2(-40f, 0f);
            item.ShowableElement.Duration = 0.3f;
            item.Icon = SceneKit.Image(slide, "Icon", new Vector2(-155f, 20f), new Vector2(30f, 30f), Color.white);
            item.Icon.raycastTarget = false;
            item.Title = SceneKit.Text(slide, "Title", "", new Vector2(15f, 24f), new Vector2(310f, 24f));
            item.Description = SceneKit.Text(slide, "Description", "", new Vector2(15f, 2f), new Vector2(320f, 22f));
            item.CostParent = SceneKit.Ui("CostParent", slide, new Vector2(0f, -24f), new Vector2(360f, 30f)).gameObject;
            item.CostTitle = SceneKit.Text(item.CostParent.transform, "CostTitle", "", new Vector2(-140f, 0f), new Vector2(70f, 24f));
            MenuScreens.Localize(item.CostTitle, "region_view.cost");
            Transform costs = item.CostParent.transform;
            // The cost entries are wired field by field rather than in a loop, 60 units apart
            // starting at x -70.
            item.MoneyCost = OpCost(costs, "Cost_Economy", AspectType.Economy, new Vector2(-70f, 0f));
            item.ConnectionCost = OpCost(costs, "Cost_Politics", AspectType.Politics, new Vector2(-10f, 0f));
            item.ForceCost = OpCost(costs, "Cost_Military", AspectType.Military, new Vector2(50f, 0f));
            item.TechnologyCost = OpCost(costs, "Cost_Science", AspectType.Science, new Vector2(110f, 0f));
            item.InformationCost = OpCost(costs, "Cost_Media", AspectType.Media, new Vector2(170f, 0f));
            item.DisabledOverlayImage = SceneKit.Image(slide, "DisabledOverlay", Vector2.zero, new Vector2(360f, 80f), new Color(0f, 0f, 0f, 0.5f));
            item.DisabledOverlayImage.raycastTarget = false;
            item.DisabledOverlayImage.gameObject.SetActive(false);
            item.DisabledOverlayColorConditions = new Color(0f, 0f, 0f, 0.5f);
            item.DisabledOverlayColorExecuting = new Color(0.1f, 0.1f, 0.3f, 0.5f);

            running.OperationSelectItem = item;
            // The running data shares the y -24 row with CostParent and starts inactive, as does
            // the resolve button's parent, so a fresh entry shows only its costs in that row.
            running.TickingOperationData = SceneKit.Ui("Running", slide, new Vector2(0f, -24f), new Vector2(360f, 30f)).gameObject;
            running.State = SceneKit.Text(running.TickingOperationData.transform, "State", "", new Vector2(-100f, 0f), new Vector2(150f, 24f));
            running.Progress = SceneKit.Slider(running.TickingOperationData.transform, "Progress", new Vector2(70f, 0f));
            running.Progress.interactable = false;
            running.TickingOperationData.SetActive(false);
            running.ResolveParent = SceneKit.Ui("ResolveParent", slide, new Vector2(115f, -24f), new Vector2(120f, 30f)).gameObject;
            running.ResolveButton = MenuScreens.Button(running.ResolveParent.transform, "ResolveButton", "region_view.resolve", Vector2.zero, new Vector2(110f, 28f));
            running.ResolveParent.SetActive(false);
            return root.gameObject;
        }

        /// <summary>One cost entry: the resource's name over the amount.</summary>
        static OperationSelectItemCost OpCost(Transform parent, string name, AspectType aspect, Vector2 at)
        {
            // Each cost entry is 58 by 30, with the localized resource name above (for example
            // "aspect.media.resource") and the value text below.
            RectTransform entry = SceneKit.Ui(name, parent, at, new Vector2(58f, 30f));
            MenuScreens.Localize(SceneKit.Text(entry, "Name", "", new Vector2(0f, 8f), new Vector2(58f, 14f)), "aspect." + aspect.ToString().ToLower() + ".resource");
            OperationSelectItemCost cost = entry.gameObject.AddComponent<OperationSelectItemCost>();
            cost.Value = SceneKit.Text(entry, "Value", "", new Vector2(0f, -8f), new Vector2(58f, 16f));
            return cost;
        }

        /// <summary>The info screen: a button and a text panel per topic, in InfoTopicType order, and the back button.</summary>
        GameObject InfoScreenPrefab()
        {
            RectTransform root = SceneKit.Stretch("InfoScreen", prefabs);
            InfoScreen screen = root.gameObject.AddComponent<InfoScreen>();
            screen.ShowableElementsShowTime = screen.ShowableElementsHideTime = 0.3f;
            // The backdrop covers 1280 by 720 at 0.6 alpha behind the 1000 by 600 panel.
            SceneKit.Image(root, "Background", Vector2.zero, new Vector2(1280f, 720f), new Color(0f, 0f, 0f, 0.6f));
            Transform panel = SceneKit.Image(root, "InfoPanel", Vector2.zero, new Vector2(1000f, 600f), OpPanelColor).transform;
            screen.DefaultDetailTitleText = SceneKit.Text(panel, "DefaultDetailTitleText", "", new Vector2(120f, 250f), new Vector2(700f, 36f));
            MenuScreens.Localize(screen.DefaultDetailTitleText, "info.title");
            // Both titles share one position; the topic title starts disabled, which leaves the
            // default "info.title" text showing.
            screen.TopicDetailTitleText = SceneKit.Text(panel, "TopicDetailTitleText", "", new Vector2(120f, 250f), new Vector2(700f, 36f));
            screen.TopicDetailTitleText.enabled = false;
            foreach (InfoTopicType topic in Enum.GetValues(typeof(InfoTopicType)))
            {
                string key = "info." + topic.ToString().ToLower();
                // Topic buttons run down from y 200 in steps of 60, so index 0 is at 200 and index
                // 2 at 80. Each topic's text part occupies the same spot to their right and starts
                // inactive.
                Button button = SceneKit.Button(panel, "InfoTopic_" + topic, "", new Vector2(-380f, 200f - 60f * (int)topic), new Vector2(200f, 44f));
                GameObject part = SceneKit.Ui(topic + "Info", panel, new Vector2(120f, 0f), new Vector2(700f, 400f)).gameObject;
                MenuScreens.Localize(SceneKit.Text(part.transform, "Text", "", Vector2.zero, new Vector2(680f, 380f)), key + ".text");
                part.SetActive(false);
                // Keys derive from the lower-cased topic: the Influence topic reads
                // "info.influence.text" for its text and gets TitleKey "info.influence.title".
                screen.InfoParts.Add(new InfoContainer { Type = topic, Button = button, TopicInfoParent = part, TitleKey = key + ".title" });
            }
            // The back button sits at y -250, at the bottom of the topic button column at x -380.
            screen.BackButton = MenuScreens.Button(panel, "InfoBackButton", "info.back", new Vector2(-380f, -250f), new Vector2(200f, 44f));
            return root.gameObject;
        }

        static void OpTip(GameObject target, string key)
        {
            // Each tooltip is a TooltipData that holds only its locale key.
            target.AddComponent<TooltipData>().TooltipKey = key;
        }

        /// <summary>
        /// Places a list entry after its earlier siblings, as the layout group above it does in the
        /// engine (the stand-in computes no layout), and names it so that the player and the tests can
        /// click it: an operation entry after its template, an entry with a prefix after its index.
        /// </summary>
        sealed class ListEntryPlacement : MonoBehaviour
        {
            public Vector2 Step;
            public string IndexPrefix;

            void Start()
            {
                // Position and name are settled once, in Start, from the sibling index at that
                // moment; a later reorder or removal of siblings does not move the entry. For
                // example, index 3 with Step (0, -85) gives (0, -255).
                int index = transform.GetSiblingIndex();
                ((RectTransform)transform).anchoredPosition = Step * index;
                // Operation entries are checked first: an entry with an OperationSelectItem takes
                // its template's name, such as "MarketManipulation". MyOperationPrefab must
                // therefore be set before Start runs.
                OperationSelectItem item = GetComponent<OperationSelectItem>();
                if (item != null)
                {
                    name = item.MyOperationPrefab.name;
                }
                else if (!string.IsNullOrEmpty(IndexPrefix))
                {
                    // An empty IndexPrefix skips renaming as well, so tag and parameter items keep
                    // their prefab names.
                    name = IndexPrefix + index;
                }
            }
        }

        /// <summary>
        /// The list entry's pointer-enter hook, where Unity's inspector hangs
        /// OperationSelectItem.PointerEnter (its mouse-over sound).
        /// </summary>
        sealed class OperationItemPointerEnter : MonoBehaviour, IPointerEnterHandler
        {
            public void OnPointerEnter(PointerEventData eventData)
            {
                // This expects an OperationSelectItem on the same object, which OpListItemPrefab
                // adds alongside this hook.
                GetComponent<OperationSelectItem>().PointerEnter();
            }
        }
    }
}
