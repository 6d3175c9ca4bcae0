/*
 * A Unity screen for choosing an operation to run in the map's selected region, with operations
 * grouped into tabs by aspect. SwitchTab records the tab and starts a coroutine that discards any
 * pending setup instance and rebuilds the list rows from the operation templates that pass the
 * region's branch and condition filters. Clicking a row spawns a fresh operation instance, which
 * is handed to OperationSetupScreen, and StartOperation runs it. The per-aspect lists of counts,
 * "new" flags, icon tweens and backgrounds are indexed by the aspect's integer value and drive
 * which tab icons flash. Manager events subscribed in OnEnable keep the rows, the tab colouring
 * and the "used/maximum" text in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Advance.Utilities;
using Advance.Unity.UI.Theme;
using Advance.Unity.GoTweenExtension;

using Agenda.Aspects;
using Agenda.Agency;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Operations.Conditions;
using Agenda.WorldActivity;
using Agenda.Views.RegionView;
namespace Agenda.Views.OperationSelect
{
    /// <summary>
    /// Implements the Show, Hide and Close coroutines of InterfaceScreen, and the per-update hook
    /// that refreshes row availability.
    /// </summary>
    public class OperationSelectScreen : InterfaceScreen
    {
        /// <summary>
        /// Activated at the start of Show and deactivated at the end of Hide and Close, after the
        /// element hide time has passed.
        /// </summary>
        public GameObject Content;

        [Header("Hierarchy")]
        public UnityEngine.UI.Image Background;

        public ScrollRect OperationsScroll;
        public VerticalLayoutGroup OperationsList;
        public OperationSetupScreen OperationSetupScreen;

        [Header("Tabs")]
        public AspectType CurrentTab;
        public List<Toggle> TogglesPerAspect = new List<Toggle>();

        [Header("Setup")]
        public GameObject ListItemPrefab;

        [Header("Background Fade")]
        public float ShowableElementsShowTime = 1f;
        public float ShowableElementsHideTime = 1f;
        public float BackgroundFadeDuration;
        public GoEaseType BackgroundFadeEaseType;

        [Header("Aspect Operation Count")]
        public List<int> AvailableOperationCounts = new List<int>() { -1, -1, -1, -1, -1 };
        /// <summary>
        /// Name keys of templates whose rows have already played their show animation; a key is
        /// added on first creation and never removed here, so the animation plays once per key.
        /// </summary>
        public List<string> OperationsShown = new List<string>();
        /// <summary>
        /// Per-aspect flag meaning operations appeared while that tab was not selected;
        /// RefreshTabColoring clears it for the current tab.
        /// </summary>
        public List<bool> AvailableOperationAspects = new List<bool>() { false, false, false, false, false };
        /// <summary>
        /// Tab icon tweens per aspect; StartTween makes an icon flash and ResetTween stops it.
        /// </summary>
        public List<GoTweenSimpleColorGraphic> AvailableGraphics = new List<GoTweenSimpleColorGraphic>();
        public List<Image> AspectBackgrounds = new List<Image>();

        /// <summary>
        /// The operation spawned for the setup preview. This screen removes it from
        /// OperationManager whenever it is replaced or cleared, unless StartOperation has first
        /// handed it over by nulling this field.
        /// </summary>
        Operation selectedOperationInstance;

        /// <summary>
        /// Raised by SwitchTab only when the new tab differs from Interface's last selected
        /// operation tab.
        /// </summary>
        public Advance.Utilities.SafeEvent<AspectType> OnTabSwitched = new SafeEvent<AspectType>();

        [Header("From Region View Operations")]
        public Text MaximumOperationsText;
        /// <summary>
        /// Filled with the number of operations in the selected region and the per-region maximum.
        /// </summary>
        public string MaximumOperationsFormat = "{0}/{1}";
        public RegionViewScreen RegionView;

        [Header("Colors")]
        public Color TabBackgroundColorBlack = Color.black;
        public Color TabIconColorWhite = Color.white;

        /// <summary>
        /// Cached lazily by ResetOperationListAvailability; UpdateOperationListFromOperationResolve
        /// reads it without setting it, so it depends on an earlier reset call.
        /// </summary>
        Transform _operationsListTransform;

        /// <summary>
        /// Each listener added here is removed in OnDisable, so the screen only reacts while it is
        /// enabled.
        /// </summary>
        void OnEnable()
        {
            Agency.Agency.Instance.OnMaximumActiveOperationsChanged.AddListener(UpdateMaximumOperationCount);

            OperationManager.Instance.OnOperationCompleted.AddListener(OnOperationCompleted);
            OperationManager.Instance.OnAllOperationsResolved.AddListener(OnAllOprationsResolved);

            OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolved);
        }

        void OnOperationResolved(Operation operation, bool success)
        {
            // A successful branch opening changes the region's Branch state, and that state
            // decides which templates pass the NeedsBranch filter, so the current tab is rebuilt.
            if (success && operation.NameKey == "operations.open_branch.name" && operation.Region == WorldMap.Instance.SelectedRegion)
            {
                SwitchTab(CurrentTab);
            }
        }

        void OnOperationCompleted(Operation operation)
        {
            // Completed operations change the finished state that RefreshTabColoring uses for tab
            // backgrounds and flashing.
            if(operation.Region == WorldMap.Instance.SelectedRegion)
            {
                RefreshTabColoring();
            }
        }

        void OnAllOprationsResolved()
        {
            // Nothing is refreshed without a selected region, or while the setup screen is hidden,
            // because the row refresh needs both.
            if (WorldMap.Instance.SelectedRegion == null) { return; }
            if (!OperationSetupScreen.gameObject.activeInHierarchy) { return; }

            if (OperationsScroll != null)
            {
                OperationsScroll.verticalNormalizedPosition = 1f;
            }
            // Turns off the region view's resolve-all button after every operation has been
            // resolved, then rebinds the rows and recolours the tabs.
            RegionView.ResolveRegionOperationsButton.interactable = false;
            ResetOperationListAvailability();
            RefreshTabColoring();
        }

        void OnDisable()
        {
            Agency.Agency.Instance.OnMaximumActiveOperationsChanged.RemoveListener(UpdateMaximumOperationCount);

            OperationManager.Instance.OnOperationCompleted.RemoveListener(OnOperationCompleted);
            OperationManager.Instance.OnAllOperationsResolved.RemoveListener(OnAllOprationsResolved);

            OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolved);
        }

        /// <summary>
        /// For example, two operations in the region with a maximum of three gives "2/3" with the
        /// default format.
        /// </summary>
        void UpdateMaximumOperationCount()
        {
            MaximumOperationsText.text = string.Format(MaximumOperationsFormat, OperationManager.Instance.GetOperationsInRegion(WorldMap.Instance.SelectedRegion).Count, Agency.Agency.Instance.MaximumActiveOperationsPerRegion);
        }

        void ResolveAllFinishedOperations()
        {
            // Resolving is skipped unless the region view allows it.
            if (RegionView.CanResolveAllOperations == false) { return; }
            OperationManager.Instance.ResolveAllOperations();
        }

        /// <summary>
        /// Wires the region view's resolve button, hides the animated elements at once, and on
        /// close removes a preview instance that was never started.
        /// </summary>
        public override void Start()
        {
            RegionView.ResolveRegionOperationsButton.onClick.AddListener(ResolveAllFinishedOperations);
            HideElementsInstant();
            OnClose.AddListener(t =>
            {
                if (selectedOperationInstance != null)
                {
                    // Only an instance still in Setup is removed; one that has been started is
                    // left with the manager and only logged.
                    if (selectedOperationInstance.State == OperationState.Setup)
                    {
                        OperationManager.Instance.RemoveOperation(selectedOperationInstance);
                        selectedOperationInstance = null;
                    }
                    else { Debug.Log("Operation was not in setup state"); }
                }
            });
        }

        public override IEnumerator Show()
        {
            Content.SetActive(true);

            GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
            backgroundFadeConfig.setEaseType(BackgroundFadeEaseType);
            // Go.from tweens the background colour from transparent black to its current colour,
            // which fades it in.
            backgroundFadeConfig.colorProp("color", new Color(0, 0, 0, 0));
            Go.from(Background, BackgroundFadeDuration, backgroundFadeConfig);

            // StartCoroutine runs SwitchTabCoroutine at once up to its first yield, so the list is
            // rebuilt before the lines below run; the scroll is reset again after the frame ends.
            SwitchTab(CurrentTab);
            UpdateMaximumOperationCount();
            OperationsScroll.verticalNormalizedPosition = 1f;

            ShowElementsTimed();
            // OnShow is raised only after the elements' show time has passed.
            yield return new WaitForSeconds(ShowableElementsShowTime);

            OnShow.Invoke(this);
        }

        public override IEnumerator Hide()
        {
            GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
            backgroundFadeConfig.setEaseType(BackgroundFadeEaseType);
            backgroundFadeConfig.colorProp("color", new Color(0, 0, 0, 0));
            GoTween backgroundFadeTween = Go.from(Background, BackgroundFadeDuration, backgroundFadeConfig);
            // OnHide fires when the background tween finishes, on its own timeline. Whether it
            // comes before or after Content is deactivated depends on BackgroundFadeDuration
            // compared with ShowableElementsHideTime.
            backgroundFadeTween.setOnCompleteHandler(t => { OnHide.Invoke(this); });

            HideElementsTimed();
            yield return new WaitForSeconds(ShowableElementsHideTime);

            Content.SetActive(false);

            // Tab icon flashing is stopped only on Hide.
            StopAllTabTweens();
        }

        /// <summary>
        /// Unlike Hide, this coroutine raises OnClose, which removes a Setup-state preview instance
        /// through the listener added in Start, and it leaves tab tweens running.
        /// </summary>
        public override IEnumerator Close()
        {
            HideElementsTimed();

            GoTweenConfig backgroundFadeConfig = new GoTweenConfig();
            backgroundFadeConfig.setEaseType(BackgroundFadeEaseType);
            backgroundFadeConfig.colorProp("color", new Color(0, 0, 0, 0));
            Go.from(Background, BackgroundFadeDuration, backgroundFadeConfig);

            yield return new WaitForSeconds(ShowableElementsHideTime);
            Content.SetActive(false);

            OnClose.Invoke(this);
        }

        /// <summary>
        /// Builds one row for a template: wires its click, plays its show animation the first time
        /// its key is seen, and binds any operation of the same key in the selected region.
        /// </summary>
        GameObject CreateListItem(Operation operationPrefab)
        {
            GameObject newObject = Instantiate(ListItemPrefab);
            OperationSelectItem item = newObject.GetComponent<OperationSelectItem>();

            item.Setup(operationPrefab);

            item.SelectButton.onClick.AddListener
            (
                () =>
                {
                    // On click the row refreshes its availability, then a new instance replaces
                    // any previous preview and is passed to the setup screen along with the row's
                    // preview flag.
                    item.UpdateAvailability();
                    item.PointerClick();
                    OperationSetupScreen.SetupOperation(SetOperationInstance(operationPrefab), item.CanBePreviewed);
                }
            );

            if (!OperationsShown.Contains(operationPrefab.NameKey))
            {
                OperationsShown.Add(operationPrefab.NameKey);
                item.ShowableElement.ShowTimed();
            }

            // When several operations in the region share the key, each one is bound in turn, so
            // the last in the manager's list stays on the row.
            for (int i = 0; i < OperationManager.Instance.Operations.Count; i++)
            {
                Operation currentOp = OperationManager.Instance.Operations[i];
                if (currentOp.NameKey == operationPrefab.NameKey && currentOp.Region == WorldMap.Instance.SelectedRegion)
                {
                    item.GetComponent<RegionViewOperationItemShort>().Setup(currentOp);
                }
            }

            return newObject;
        }

        /// <summary>
        /// Called on every tab switch and at the end of StartOperation. In the latter case the
        /// field is already null, so only the setup display is cleared.
        /// </summary>
        void ClearOperationInstance()
        {
            // The setup display is cleared when there is no instance or the instance is still in
            // Setup. After that the held instance is always removed.
            if (selectedOperationInstance == null || selectedOperationInstance.State == OperationState.Setup)
            {
                OperationSetupScreen.ClearOperationDisplay();
            }

            if (selectedOperationInstance != null)
            {
                OperationManager.Instance.RemoveOperation(selectedOperationInstance);
                selectedOperationInstance = null;
            }
        }

        /// <summary>
        /// Keeps at most one preview instance alive by removing the previous one before spawning a
        /// new instance from the template.
        /// </summary>
        Operation SetOperationInstance(Operation operationPrefab)
        {
            if (selectedOperationInstance != null)
            {
                OperationManager.Instance.RemoveOperation(selectedOperationInstance);
                selectedOperationInstance = null;
            }

            selectedOperationInstance = OperationManager.Instance.SpawnOperation(operationPrefab);
            // The region is set at spawn so the setup screen sees the instance tied to the current
            // region.
            selectedOperationInstance.Region = WorldMap.Instance.SelectedRegion;

            return selectedOperationInstance;
        }

        /// <summary>
        /// Requires a preview instance, which is created by clicking a row; the region is set again
        /// because the selected region may have changed since the spawn.
        /// </summary>
        public void StartOperation()
        {
            selectedOperationInstance.Region = WorldMap.Instance.SelectedRegion;
            WorldActivityDisplayManager.Instance.CreateActivityDisplay(selectedOperationInstance);
            selectedOperationInstance.RunOperation();
            // The field is nulled before ClearOperationInstance so the now-running operation is
            // not removed from the manager.
            selectedOperationInstance = null;

            ResetOperationListAvailability();
            UpdateMaximumOperationCount();

            ClearOperationInstance();
        }

        /// <summary>
        /// For each row, finds the first unfinished operation in the region with the row's name key
        /// and rebinds the row to it, then refreshes the count text.
        /// </summary>
        public void UpdateOperationListFromOperationResolve()
        {
            var currentOperations = OperationManager.Instance.GetOperationsInRegion(WorldMap.Instance.SelectedRegion);
            for (int i = 0; i < _operationsListTransform.childCount; i++)
            {
                var child = _operationsListTransform.GetChild(i);
                var currentOperationSelectItem = child.GetComponent<OperationSelectItem>();
                var currentROperationSelectItem = child.GetComponent<RegionViewOperationItemShort>();

                bool hasOperation = false;
                int operationToUpdateTo = -1;

                for (int j = 0; j < currentOperations.Count; j++)
                {
                    var o = currentOperations[j];

                    if(currentOperationSelectItem.MyOperationPrefab.NameKey == o.NameKey)
                    {
                        if(o.Region == WorldMap.Instance.SelectedRegion && !o.IsFinished)
                        {
                            hasOperation = true;
                            operationToUpdateTo = j;
                            break;
                        }
                    }
                }

                if (hasOperation)
                {
                    currentROperationSelectItem.Setup(currentOperations[operationToUpdateTo]);
                }
                else
                {
                    // Rows with no unfinished match are switched off only when they currently show
                    // a finished operation; other rows keep their state.
                    if (currentROperationSelectItem.HasOperation && currentROperationSelectItem.IsOperationFinished)
                    {
                        Debug.LogError("ON DISABLE RUNNING 3", gameObject);
                        currentROperationSelectItem.OnDisableRunning();
                    }
                }
            }

            UpdateMaximumOperationCount();
        }

        public void ResetOperationListAvailability()
        {
            // While the setup screen is hidden the rows are not touched, so neither the binding
            // nor the availability changes.
            if (!OperationSetupScreen.gameObject.activeInHierarchy)
            {
                return;
            }

            if (_operationsListTransform == null)
            {
                _operationsListTransform = OperationsList.transform;
            }

            for (int i = 0; i < _operationsListTransform.childCount; i++)
            {
                var child = _operationsListTransform.GetChild(i);
                var currentOperationSelectItem = child.GetComponent<OperationSelectItem>();

                for (int j = 0; j < OperationManager.Instance.Operations.Count; j++)
                {
                    Operation o = OperationManager.Instance.Operations[j];

                    // Operations still in Setup are skipped so the preview instance spawned by a
                    // click never appears as running on its row.
                    if (currentOperationSelectItem.MyOperationPrefab.NameKey == o.NameKey &&
                        o.Region == WorldMap.Instance.SelectedRegion && o.State != OperationState.Setup)
                    {
                        var rOperationUI = child.GetComponent<RegionViewOperationItemShort>();
                        rOperationUI.Setup(o);
                    }
                }

                // Availability is updated after binding, so it reflects any operation just
                // attached.
                currentOperationSelectItem.UpdateAvailability();
            }
        }

        public override void InterfaceUpdate()
        {
            base.InterfaceUpdate();

            // Every interface update rebinds the rows and refreshes availability, subject to the
            // early return in ResetOperationListAvailability.
            ResetOperationListAvailability();
        }

        /// <summary>
        /// Updates and returns the aspect's "new" flag. For a tab that is not current, with a
        /// stored count of 3 and a current count of 4, the flag is set and 4 is stored. With a
        /// stored count of -1, the count is stored and no flag is set. If the count drops to 2, the
        /// stored 3 is kept. The current tab always stores its exact count. A flag set earlier
        /// stays set until RefreshTabColoring clears it.
        /// </summary>
        bool DoesAspectHaveNewOperations(AspectType t)
        {
            int enumInt = (int)t;

            if (t != CurrentTab)
            {
                int count = GetOperationCount(t);
                int currentCount = AvailableOperationCounts[enumInt];

                if (currentCount < count && currentCount != -1)
                {
                    Debug.LogError("Operation count from " + currentCount + " to " + count);
                    AvailableOperationAspects[enumInt] = true;
                }

                if (currentCount < count) { AvailableOperationCounts[enumInt] = count; }
            }
            else
            {
                int count = GetOperationCount(t);
                AvailableOperationCounts[enumInt] = count;
            }

            return AvailableOperationAspects[enumInt];
        }

        /// <summary>
        /// Applies the same count and flag rules as DoesAspectHaveNewOperations to every aspect,
        /// using the index in the enum's value array, then starts the flash of each flagged aspect.
        /// </summary>
        void CheckNewOperationsPerAspectForFlashing()
        {
            AspectType[] aspects = (AspectType[])System.Enum.GetValues(typeof(AspectType));

            for (int i = 0; i < aspects.Length; i++)
            {
                var currAspect = aspects[i];

                if (currAspect != CurrentTab)
                {
                    int count = GetOperationCount(currAspect);
                    int currentCount = AvailableOperationCounts[i];

                    if (currentCount < count && currentCount != -1)
                    {
                        Debug.LogError("Operation count from " + currentCount + " to " + count);
                        AvailableOperationAspects[i] = true;
                    }

                    if (currentCount < count) { AvailableOperationCounts[i] = count; }
                }
                else
                {
                    int count = GetOperationCount(currAspect);
                    AvailableOperationCounts[i] = count;
                }

                if (AvailableOperationAspects[i]) { AvailableGraphics[i].StartTween(); }
            }
        }

        /// <summary>
        /// Counts the aspect's templates that match the region's branch state and whose upgrade
        /// conditions all pass. Other conditions are checked but do not affect the count, and
        /// hiding conditions are not applied here.
        /// </summary>
        private int GetOperationCount(AspectType type)
        {
            int count = 0;

            for (int i = 0; i < OperationManager.Instance.OperationTemplates.Count; i++)
            {
                Operation currentOperation = OperationManager.Instance.OperationTemplates[i];

                if (currentOperation.Categories.Contains(type))
                {
                    // A template's NeedsBranch must equal the region's Branch state; for example,
                    // a region that has a branch only counts templates that need one.
                    if (currentOperation.NeedsBranch && !WorldMap.Instance.SelectedRegion.Branch) { continue; }
                    if (!currentOperation.NeedsBranch && WorldMap.Instance.SelectedRegion.Branch) { continue; }

                    bool hasMetConditions = true;

                    for (int j = 0; j < currentOperation.Conditions.Count; j++)
                    {
                        OperationCondition cond = currentOperation.Conditions[j];
                        bool canBeDone = cond.Check(WorldMap.Instance.SelectedRegion);

                        if (cond is OperationUpgradeCondition)
                        {
                            hasMetConditions &= canBeDone;
                        }
                    }

                    if (hasMetConditions) { count += 1; }
                }
            }

            return count;
        }

        void StopAllTabTweens()
        {
            for (int i = 0; i < AvailableGraphics.Count; i++)
            {
                AvailableGraphics[i].ResetTween();
            }
        }

        /// <summary>
        /// Lists the current tab's templates using the same branch and upgrade-condition filter as
        /// GetOperationCount, and also drops any template hidden by a failing hiding condition.
        /// </summary>
        List<Operation> GetAvailableOperationsInAspect()
        {
            List<Operation> currentAspectOperations = new List<Operation>();

            for (int i = 0; i < OperationManager.Instance.OperationTemplates.Count; i++)
            {
                Operation currentOperation = OperationManager.Instance.OperationTemplates[i];

                if (currentOperation.Categories.Contains(CurrentTab))
                {
                    if (currentOperation.NeedsBranch && !WorldMap.Instance.SelectedRegion.Branch) { continue; }
                    if (!currentOperation.NeedsBranch && WorldMap.Instance.SelectedRegion.Branch) { continue; }

                    bool isHidden = false;
                    bool canBeBuilt = true;

                    for (int j = 0; j < currentOperation.Conditions.Count; j++)
                    {
                        OperationCondition cond = currentOperation.Conditions[j];
                        bool canBeDone = cond.Check(WorldMap.Instance.SelectedRegion);

                        if (cond is OperationUpgradeCondition)
                        {
                            canBeBuilt &= canBeDone;
                        }

                        // One failing hiding condition removes the template even if its upgrade
                        // conditions pass, and the remaining conditions are not checked.
                        if (!canBeDone && cond.IsHiding)
                        {
                            isHidden = true;
                            break;
                        }
                    }

                    if (isHidden) { continue; }

                    if (canBeBuilt)
                    {
                        currentAspectOperations.Add(currentOperation);
                    }
                }
            }

            return currentAspectOperations;
        }

        /// <summary>
        /// Rebuilds the list for the given aspect. CurrentTab is set first because
        /// GetAvailableOperationsInAspect filters by it.
        /// </summary>
        IEnumerator SwitchTabCoroutine(AspectType type)
        {
            CurrentTab = type;
            var currentAspectOperations = GetAvailableOperationsInAspect();

            // The pending preview instance belongs to the old list, so it is cleared before the
            // rows are replaced.
            ClearOperationInstance();

            for (int i = 0; i < OperationsList.transform.childCount; i++)
            {
                // Unity defers Destroy, so the old rows are still children of OperationsList until
                // the frame ends.
                Destroy(OperationsList.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < currentAspectOperations.Count; i++)
            {
                var item = CreateListItem(currentAspectOperations[i]);
                item.transform.SetParent(OperationsList.transform, false);
            }

            ResetOperationListAvailability();
            RefreshTabColoring();
            UpdateMaximumOperationCount();

            // Waiting for the end of the frame lets the layout take in the new rows before the
            // scroll is moved to the top.
            yield return new WaitForEndOfFrame();
            OperationsScroll.verticalNormalizedPosition = 1f;
            OperationsScroll.verticalScrollbar.value = 1f;
        }

        /// <summary>
        /// Waits one frame, then hides the selected tab's icon graphic.
        /// </summary>
        IEnumerator TabTurnOnCoroutine()
        {
            yield return null;
            AvailableGraphics[(int)CurrentTab].MyGraphic.enabled = false;
        }

        /// <summary>
        /// Recolours every tab. The current tab gets a black background and its flag and flash are
        /// cleared; other tabs are coloured from their operations in the selected region.
        /// </summary>
        void RefreshTabColoring()
        {
            this.StartCoroutine("TabTurnOnCoroutine");

            int currentInt = (int)CurrentTab;

            for (int i = 0; i < AvailableGraphics.Count; i++)
            {
                bool doesAspectHaveNewOperations = DoesAspectHaveNewOperations((AspectType)i);

                if (i == currentInt)
                {
                    AspectBackgrounds[i].color = TabBackgroundColorBlack;

                    // Cleared after DoesAspectHaveNewOperations has updated the stored count, so
                    // the current tab cannot stay marked as new.
                    AvailableOperationAspects[currentInt] = false;

                    if (AvailableGraphics[currentInt].IsPlaying)
                    {
                        AvailableGraphics[currentInt].ResetTween();
                    }
                }
                else
                {
                    AvailableGraphics[i].MyGraphic.enabled = true;

                    // Records whether the region has any operation in this aspect and whether any
                    // of them is finished.
                    bool operationsInAspect = false;
                    bool furthestProgressed = false;
                    for (int j = 0; j < OperationManager.Instance.Operations.Count; j++)
                    {
                        Operation op = OperationManager.Instance.Operations[j];
                        if (op.Region == WorldMap.Instance.SelectedRegion && op.Categories.Contains((AspectType)i))
                        {
                            operationsInAspect = true;
                            if (op.IsFinished) { furthestProgressed = true; }
                        }
                    }

                    if (operationsInAspect)
                    {
                        // A finished operation or new operations give a black background and a
                        // flashing icon; otherwise the tab takes the aspect's theme colour with a
                        // white icon.
                        if (furthestProgressed || doesAspectHaveNewOperations)
                        {
                            AspectBackgrounds[i].color = TabBackgroundColorBlack;
                            if (!AvailableGraphics[i].IsPlaying) { AvailableGraphics[i].StartTween(); }
                        }
                        else
                        {
                            AspectBackgrounds[i].color = UIThemeManager.Instance.GetColor(AspectHelper.ColorElementTypeFromAspectType((AspectType)i));
                            AvailableGraphics[i].MyGraphic.color = TabIconColorWhite;
                        }
                    }
                    else
                    {
                        // An aspect with no operations in the region stops flashing and gets a
                        // black background with a white icon.
                        if (AvailableGraphics[i].IsPlaying)
                        {
                            AvailableGraphics[i].ResetTween();
                        }

                        AspectBackgrounds[i].color = TabBackgroundColorBlack;
                        AvailableGraphics[i].MyGraphic.color = TabIconColorWhite;
                    }
                }
            }
        }

        public void SwitchTab(string aspect)
        {
            // Overload for string-based callers; Enum.Parse throws when the text is not an
            // AspectType name.
            AspectType type = (AspectType)System.Enum.Parse(typeof(AspectType), aspect);
            SwitchTab(type);
        }

        public void SwitchTab(AspectType aspectType)
        {
            // The event fires only on a real change, while the rebuild below always runs, so
            // choosing the same tab again still rebuilds the list.
            if (aspectType != Interface.Instance.LastSelectedOperationTab)
            {
                OnTabSwitched.Invoke(aspectType);
            }

            Interface.Instance.LastSelectedOperationTab = aspectType;
            this.StartCoroutine(SwitchTabCoroutine(aspectType));
        }

        public void SwitchToggleOn(AspectType aspectType, bool value = true)
        {
            // Turns on the toggle at the aspect's integer index in TogglesPerAspect.
            TogglesPerAspect[(int)aspectType].isOn = true;
        }

        public void NextTab()
        {
            int enumsCount = System.Enum.GetValues(typeof(AspectType)).Length;

            // Wraps around the enum; for example, with five aspect values and current index 4, (4
            // + 1) % 5 selects index 0.
            SwitchToggleOn((AspectType)(((int)CurrentTab + 1) % enumsCount));
        }
    }

    /// <summary>
    /// Serializable pair of a threshold and a colour, so lists of these can be edited in the Unity
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class OperationRiskThresholdPoint
    {
        public float Threshold = 1;
        public Color Color = Color.white;
    }
}
