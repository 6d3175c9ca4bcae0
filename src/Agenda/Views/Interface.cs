/*
 * Keeps a stack of screens, with the last one on top, and creates each kind of screen from its
 * prefab before pushing it. Push and Pop take a transition lock, IsTweeningScreen, which is
 * released by the new top screen's OnShow or by the popped screen's OnClose. Pushes made while the
 * lock is held wait in QueueForStacking and are fed back by Update one per frame, while pops made
 * then are dropped. Most screens are destroyed after closing, but region, operation select,
 * upgrade and upgrade changes screens are kept and reactivated. ClearStack closes screens one
 * after another, with ScreenBlock covering input until the stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Agency;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Rebellion;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views.OperationSelect;
using Agenda.Views.RegionView;
using Agenda.Views.UpgradeView;
using UnityEngine;

namespace Agenda.Views
{
    public class Interface : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; static callers reach the instance that woke last.
        /// </summary>
        public static Interface Instance;

        private Transform _myTransform;

        /// <summary>
        /// Parent for screen prefabs that have no Canvas of their own; prefabs that do have one go
        /// under this object's transform instead.
        /// </summary>
        public RectTransform UncanvasedPrefabsParent;

        [Header("Interfaces")] 
        public GameObject MessageBoxPrefab;
        public GameObject WiderMessageBoxPrefab;
        public GameObject RebellionMessageBoxPrefab;
        public GameObject OperationCompletedBoxPrefab;
        public GameObject AgencyWeaponsBoxPrefab;
        public GameObject RegionViewPrefab;
        public GameObject UpgradePrefab;
        public GameObject UpgradeChangesViewPrefab;
        public GameObject InGameSettingsViewPrefab;
        public GameObject InGameSavedScreenPrefab;
        public GameObject InGameLoadScreenPrefab;
        public GameObject OptionsViewPrefab;
        public GameObject LanguageOptionsViewPrefab;
        public GameObject EndgameScreenPrefab;
        public GameObject InfoScreenPrefab; 
        public GameObject IntroBoxPrefab;
        public GameObject ScreenBlock;
        /// <summary>
        /// Holds the wanted state of ScreenBlock; Start applies the inspector value and
        /// SetScreenBlock keeps the flag and the object in step.
        /// </summary>
        public bool IsScreenBlockActive = false;

        /// <summary>
        /// Read by RegionView so the operation select screen reopens on the tab that was chosen
        /// last.
        /// </summary>
        public AspectType LastSelectedOperationTab;

        [Header("Interface instances")]
        public RegionViewScreen RegionViewScreenInstance;
        public OperationSelectScreen OperationSelectScreenInstance;
        public UpgradeViewScreen UpgradeViewScreenInstance;
        public UpgradeChangesViewScreen UpgradeChangesScreenInstance;

        [Header("Manager game objects.")]
        public GameObject AgencyUpgradeCanvas;

        /// <summary>
        /// The transition lock: true from a Push or Pop until a screen's OnShow or OnClose listener
        /// clears it. RegionView and UpgradeView return null while it is set.
        /// </summary>
        public bool IsTweeningScreen = false;

        public bool IsStackEmpty { get { return Stack.Count == 0; } }

        /// <summary>
        /// Index 0 is the bottom of the stack and the last element is the top, as the List
        /// extension methods Peek, Push and Pop treat it.
        /// </summary>
        public InterfaceScreen CurrentScreen { get { if (Stack.Count > 0) { return Stack.Peek(); } return null; } }
        public List<InterfaceScreen> Stack = new List<InterfaceScreen>();
        /// <summary>
        /// Pushes made during a transition land here in order, and Update takes the first one each
        /// frame.
        /// </summary>
        public List<InterfaceScreen> QueueForStacking = new List<InterfaceScreen>();

        public SafeEvent<InterfaceScreen> OnPush = new SafeEvent<InterfaceScreen>();
        public SafeEvent<InterfaceScreen> OnPop = new SafeEvent<InterfaceScreen>();
        public SafeEvent OnStackCleared = new SafeEvent();
        public SafeEvent<Region> OnRegionViewStartOpening = new SafeEvent<Region>();

        private void Awake()
        {
            Instance = this;
            _myTransform = transform;
        }

        private void Start()
        {
             // Brings the blocker's active state in line with IsScreenBlockActive as set in the
             // inspector.
             if(ScreenBlock != null)
             {
                 if(IsScreenBlockActive)
                 {
                     if(!ScreenBlock.activeSelf)
                        ScreenBlock.SetActive(true);
                 }
                 else
                 {
                     ScreenBlock.SetActive(false);
                 }
             }
        }

        private void Update()
        {
            // Every stacked screen gets InterfaceUpdate each frame, hidden ones included, bottom
            // first.
            for (int i = 0; i < Stack.Count; i++)
            {
                Stack[i].InterfaceUpdate();
            }
            // At most one queued screen is pushed per frame. If the lock is still held, Push puts
            // it back at the end of the queue, so with [A, B] waiting, A is retried after B.
            if(QueueForStacking.Count > 0)
            {
                Push(QueueForStacking.Dequeue());
            }
        }

        public void SetScreenBlockDelayed(float delay, bool active = true)
        {
            // WaitForSeconds counts scaled time, so the delay stretches or stops with
            // Time.timeScale.
            StartCoroutine(ScreenBlockDelayed(delay, active));
        }

        IEnumerator ScreenBlockDelayed(float delay, bool active = true)
        {
            yield return new WaitForSeconds(delay);
            SetScreenBlock(active);
        }

        public void SetScreenBlock(bool active)
        {
            // Without an assigned blocker only a log line is written and IsScreenBlockActive stays
            // unchanged.
            if(ScreenBlock == null)
            {
                Debug.Log("Screen block not assigned!");
                return;
            }
            IsScreenBlockActive = active;
            if(IsScreenBlockActive)
            {
                if(!ScreenBlock.activeSelf)
                    ScreenBlock.SetActive(true);
            }
            else
            {
                ScreenBlock.SetActive(false);
            }

        }

        public void IntroBox()
        {
            // Uses MessageBox as the pushed component, so the intro prefab must carry one.
            GameObject go = Instantiate(IntroBoxPrefab);
            go.name = IntroBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);
            MessageBox msb = go.GetComponent<MessageBox>();
            Push(msb);
        }

        #region Push_Interfaces

        /// <summary>
        /// The message box factories share one pattern: instantiate the prefab, name the copy after
        /// the prefab, parent it here keeping its local layout, fill header and text, show the
        /// image only when one is given, then push. The box is returned so callers can subscribe to
        /// its events.
        /// </summary>
        public MessageBox MessageBox(string header, string text, Sprite image = null)
        {
            GameObject go = Instantiate(MessageBoxPrefab);
            go.name = MessageBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            MessageBox mb = go.GetComponent<MessageBox>();

            mb.Header.text = header;
            mb.Text.text = text;
            mb.Image.sprite = image;
            mb.Image.enabled = image != null;

            Push(mb);

            return mb;
        }

        public MessageBox WiderMessageBox(string header, string text, Sprite image = null)
        {
            GameObject go = Instantiate(WiderMessageBoxPrefab);
            go.name = WiderMessageBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            MessageBox mb = go.GetComponent<MessageBox>();

            mb.Header.text = header;
            mb.Text.text = text;
            mb.Image.sprite = image;
            mb.Image.enabled = image != null;

            Push(mb);

            return mb;
        }

        public MessageBox EndGameMessageBox(bool hasPlayerWon, string header, string text, Sprite image = null)
        {
            GameObject go = Instantiate(MessageBoxPrefab);
            go.name = MessageBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            MessageBox mb = go.GetComponent<MessageBox>();

            mb.Header.text = header;
            mb.Text.text = text;
            mb.Image.sprite = image;
            mb.Image.enabled = image != null;


            // Closing this box loads the main menu, so dismissing it ends the session.
            mb.OnClose.AddListener(delegate (InterfaceScreen t)
            {
                Agency.Agency.Instance.LoadMainMenu();
            });

            Push(mb);

            return mb;
        }

        public OperationCompletedBox OperationCompletedBox(Operation operation)
        {
            GameObject go = Instantiate(OperationCompletedBoxPrefab);
            go.name = OperationCompletedBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            OperationCompletedBox mb = go.GetComponent<OperationCompletedBox>();

            // Header and text come from the operation's selected outcome, and Setup receives the
            // whole operation.
            mb.Header.text = operation.SelectedOutcome.Name;
            mb.Text.text = operation.SelectedOutcome.Description;
            mb.Setup(operation);

            Push(mb);

            return mb;
        }

        public MessageBox RebellionPointBox(RebellionPoint point)
        {
            GameObject go = Instantiate(RebellionMessageBoxPrefab);
            go.name = RebellionMessageBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            MessageBox mb = go.GetComponent<MessageBox>();

            mb.Header.text = point.Title;
            mb.Text.text = point.Message;
            mb.Image.sprite = point.Image;
            mb.Image.enabled = point.Image != null;


            // The rebellion point is applied only when the box closes, not when it appears.
            mb.OnClose.AddListener(delegate (InterfaceScreen t)
            {
                Debug.Log("Applying rebellion point");
                point.Apply();
            });

            Push(mb);

            return mb;
        }

        public AgencyWeaponsMessageBox AgencyWeaponsMessageBox(string header, string text, Sprite image = null)
        {
            GameObject go = Instantiate(AgencyWeaponsBoxPrefab);
            go.name = AgencyWeaponsBoxPrefab.name;
            go.transform.SetParent(_myTransform, false);

            AgencyWeaponsMessageBox mb = go.GetComponent<AgencyWeaponsMessageBox>();

            mb.Header.text = header;
            mb.Text.text = text;
            mb.Image.sprite = image;
            mb.Image.enabled = image != null;
            mb.Setup();

            Push(mb);

            return mb;
        }

        public RegionViewScreen RegionView()
        {
            // Returns null without opening anything while a transition is running, whereas most
            // factories let Push queue the screen.
            if (IsTweeningScreen)
            {
                return null;
            }
            // The screen is made once and kept; Pop never destroys it, so later calls reactivate
            // the same instance. After ClearStack(false) destroys it, the field compares equal to
            // null under Unity's rules and a new copy is made.
            if (RegionViewScreenInstance == null)
            {
                GameObject go = Instantiate(RegionViewPrefab);
                go.name = RegionViewPrefab.name;
                if (go.GetComponent<Canvas>() != null)
                {
                    go.transform.SetParent(_myTransform, false);
                }
                else
                {
                    go.transform.SetParent(UncanvasedPrefabsParent, false);
                }

                
                RegionViewScreenInstance = go.GetComponent<RegionViewScreen>();
                // The operation select screen is a child of the region view prefab and is found
                // only when the prefab is first instantiated.
                OperationSelectScreenInstance = go.GetComponentInChildren<OperationSelectScreen>();
            }
            else
            {
                RegionViewScreenInstance.gameObject.SetActive(true);
                
            }

            // Restores the tab chosen last, both as the stored tab and as the toggle state.
            OperationSelectScreenInstance.CurrentTab = LastSelectedOperationTab;
            OperationSelectScreenInstance.SwitchToggleOn(LastSelectedOperationTab, true);
            Push(RegionViewScreenInstance);

            // Fires with the map's selected region right after the push request, even if Push only
            // queued the screen.
            OnRegionViewStartOpening.Invoke(WorldMap.Instance.SelectedRegion);
            return RegionViewScreenInstance;
        }

        public InfoScreen InfoScreen()
        {
            GameObject go = Instantiate(InfoScreenPrefab);
            go.name = InfoScreenPrefab.name;
            go.transform.SetParent(_myTransform, false);

            InfoScreen infoScreen = go.GetComponent<InfoScreen>();
            Push(infoScreen);

            return infoScreen;
        }

        /// <summary>
        /// Unlike the plain overload, this one checks for a Canvas when choosing the parent, and it
        /// selects a topic before pushing.
        /// </summary>
        public InfoScreen InfoScreen(InfoTopicType topicType)
        {
            GameObject go = Instantiate(InfoScreenPrefab);
            go.name = InfoScreenPrefab.name;
            if (go.GetComponent<Canvas>() != null)
            {
                go.transform.SetParent(_myTransform, false);
            }
            else
            {
                go.transform.SetParent(UncanvasedPrefabsParent, false);
            }
            InfoScreen infoScreen = go.GetComponent<InfoScreen>();
            // Must come before Push, because Push starts Show at once and Show clears the
            // selection unless SetupSelectedTopic has run.
            infoScreen.SetupSelectedTopic(topicType);
            Push(infoScreen);

            return infoScreen;
        }


        public InGameSettingsScreen InGameSettingsScreen()
        {
            GameObject go = Instantiate(InGameSettingsViewPrefab);
            go.name = InGameSettingsViewPrefab.name;
            go.transform.SetParent(_myTransform, false);

            InGameSettingsScreen settings = go.GetComponent<InGameSettingsScreen>();
            Push(settings);

            return settings;
        }
        public InGameSavedScreen InGameSavedScreen()
        {
            GameObject go = Instantiate(InGameSavedScreenPrefab);
            go.name = InGameSavedScreenPrefab.name;
            go.transform.SetParent(_myTransform, false);

            InGameSavedScreen savedScreen = go.GetComponent<InGameSavedScreen>();
            Push(savedScreen);

            return savedScreen;
        }

        public InGameLoadScreen InGameLoadScreen()
        {
            GameObject go = Instantiate(InGameLoadScreenPrefab);
            go.name = InGameLoadScreenPrefab.name;
            go.transform.SetParent(_myTransform, false);

            InGameLoadScreen loadScreen = go.GetComponent<InGameLoadScreen>();
            Push(loadScreen);

            return loadScreen;
        }

        public OptionsScreen OptionsScreen()
        {
            GameObject go = Instantiate(OptionsViewPrefab);
            go.name = OptionsViewPrefab.name;
            go.transform.SetParent(_myTransform, false);

            OptionsScreen options = go.GetComponent<OptionsScreen>();
            Push(options);

            return options;
        }

        public LanguageOptionsScreen LanguageOptionsScreen()
        {
            GameObject go = Instantiate(LanguageOptionsViewPrefab);
            go.name = LanguageOptionsViewPrefab.name;
            go.transform.SetParent(_myTransform, false);

            LanguageOptionsScreen languageOptions = go.GetComponent<LanguageOptionsScreen>();
            Push(languageOptions);

            return languageOptions;
        }

        public UpgradeViewScreen UpgradeView()
        {
            if (IsTweeningScreen)
            {
                return null;
            }
            // Kept the same way as the region view: created once, then reactivated on later calls.
            if (UpgradeViewScreenInstance == null)
            {
                GameObject go = Instantiate(UpgradePrefab);
                go.name = UpgradePrefab.name;
                go.transform.SetParent(_myTransform, false);

                UpgradeViewScreenInstance = go.GetComponent<UpgradeViewScreen>();
            }
            else
            {
                UpgradeViewScreenInstance.gameObject.SetActive(true);
            }

            Push(UpgradeViewScreenInstance);
            return UpgradeViewScreenInstance;
        }

        public UpgradeChangesViewScreen UpgradeChangesView()
        {
            if (UpgradeChangesScreenInstance == null)
            {
                GameObject go = Instantiate(UpgradeChangesViewPrefab);
                go.name = UpgradeChangesViewPrefab.name;
                go.transform.SetParent(_myTransform, false);

                UpgradeChangesScreenInstance = go.GetComponent<UpgradeChangesViewScreen>();
            }
            else
            {
                UpgradeChangesScreenInstance.gameObject.SetActive(true);
            }

            // Peek throws on an empty stack, so this needs at least one stacked screen. The
            // instance is pushed only when it is not already on top.
            if (Stack.Peek() != UpgradeChangesScreenInstance)
            {
                Push(UpgradeChangesScreenInstance);
            }
            return UpgradeChangesScreenInstance;
        }

        public EndgameScreenView EndgameScreenView(bool didPlayerWin)
        {
            GameObject go = Instantiate(EndgameScreenPrefab);
            go.name = EndgameScreenPrefab.name;
            go.transform.SetParent(_myTransform, false);

            EndgameScreenView endgameScreen = go.GetComponent<EndgameScreenView>();
            // Pop refuses to remove this screen type, so only ClearStack(false) takes it off the
            // stack.
            endgameScreen.Setup(didPlayerWin);

            Push(endgameScreen);
            return endgameScreen;
        }

        #endregion

        #region Stack manipulation
        /// <summary>
        /// Takes the lock, puts the screen on top and starts its Open, then runs Hide on every
        /// lower screen and Show on the new top. Only the top screen's OnShow releases the lock,
        /// and the HasListener check adds that listener once per screen.
        /// </summary>
        public void Push(InterfaceScreen screen)
        {
            if(IsTweeningScreen)
            {
                QueueForStacking.Enqueue(screen);
                return;
            }
            IsTweeningScreen = true;
            Stack.Push(screen);
            OnPush.Invoke(screen);
            // StartCoroutine runs a coroutine up to its first yield before returning, so Open's
            // immediate work happens before any Hide or Show starts.
            StartCoroutine(screen.Open());
            for (int i = 0; i < Stack.Count; i++)
            {
                InterfaceScreen interfaceScreen = Stack[i];
                if (interfaceScreen != CurrentScreen)
                {
                    StartCoroutine(interfaceScreen.Hide());
                }
                else
                {
                    if(!interfaceScreen.OnShow.HasListener(OnShowStopTweeningScreen))
                        interfaceScreen.OnShow.AddListener(OnShowStopTweeningScreen);
                    StartCoroutine(interfaceScreen.Show());
                }
            }
        }

        private void OnShowStopTweeningScreen(InterfaceScreen screen)
        {
            IsTweeningScreen = false;
        }

        private void OnCloseStopTweeningScreen(InterfaceScreen screen)
        {
            IsTweeningScreen = false;
        }

        /// <summary>
        /// Dropped silently during a transition, and logged as an error on an empty stack or when
        /// the top screen is an endgame screen.
        /// </summary>
        public void Pop()
        {
            if (IsTweeningScreen)
            {
                return;
            }

            if(Stack.Count == 0)
            {
                Debug.LogError("Nothing to pop");
                return;
            }

            if (Stack.Peek() is EndgameScreenView)
            {
                Debug.LogError("Trying to pop endgame screen view");
                return;
            }
            IsTweeningScreen = true;
            InterfaceScreen screen = Stack.Pop();

            OnPop.Invoke(screen);
            
            // These four types are reused by their factories, so they are only closed here; every
            // other screen gets a listener that releases the lock and destroys it once it has
            // closed.
            if (!(screen is RegionViewScreen || screen is UpgradeViewScreen ||
                screen is OperationSelectScreen || screen is UpgradeChangesViewScreen))
            # region SPECIAL CASE FOR SCREENS THAT SHOULD NOT BE DESTROYED
            {
                screen.OnClose.AddListener(delegate (InterfaceScreen s)
                {
                    IsTweeningScreen = false;
                    Destroy(s.gameObject);
                });
            } else
            {
                // Kept screens are popped many times; the check keeps the listener from being
                // added more than once.
                if(!screen.OnClose.HasListener(OnCloseStopTweeningScreen))
                    screen.OnClose.AddListener(OnCloseStopTweeningScreen);
            }
            # endregion


            // The lock stays held until Close fires OnClose; InfoScreen, for example, does so only
            // after its hide time.
            StartCoroutine(screen.Close());

            // As in Push, the new top gets Show and the rest get Hide; the lock is released by the
            // closed screen's listener, not by this Show.
            if (Stack.Count > 0)
            {
                for (int i = 0; i < Stack.Count; i++)
                {
                    InterfaceScreen interfaceScreen = Stack[i];
                    if (interfaceScreen != CurrentScreen)
                    {
                        StartCoroutine(interfaceScreen.Hide());
                    }
                    else
                    {
                        StartCoroutine(interfaceScreen.Show());
                    }
                }
            }
        }

        /// <summary>
        /// With hideFirst, screens are closed one at a time through Pop, each OnClose starting the
        /// next round, so kept screens survive and their animations play. Without it, every screen
        /// is popped directly, closed and destroyed, kept ones included. In both modes ScreenBlock
        /// covers input until the stack is empty, and then OnStackCleared fires.
        /// </summary>
        public void ClearStack(bool hideFirst = true)
        {
            if(hideFirst)
            {
                if(Stack.Count > 0)
                {
                    if(!IsScreenBlockActive)
                    {
                        SetScreenBlock(true);
                    }
                    InterfaceScreen peek = Stack.Peek();
                    System.Action<InterfaceScreen> clearNext = null;
                    clearNext = delegate (InterfaceScreen s)
                        {
                            // Runs once, so a kept screen closed later does not clear the stack
                            // again. It runs before Pop's own listener, so it releases the lock
                            // itself or the next Pop is ignored.
                            s.OnClose.RemoveListener(clearNext);
                            IsTweeningScreen = false;
                            ClearStack();
                        };
                    peek.OnClose.AddListener(clearNext);
                    // Pop is ignored while the lock is held or when the top is an endgame screen,
                    // and then no OnClose arrives to continue the chain.
                    Pop();
                }
                else
                {
                    // An empty stack ends the chain: the blocker drops and OnStackCleared fires,
                    // also when the method is called on a stack that is already empty.
                    SetScreenBlock(false);
                    OnStackCleared.Invoke();
                }
            }
            else
            {
                if (Stack.Count > 0)
                {
                    if(!IsScreenBlockActive)
                    {
                        SetScreenBlock(true);
                    }
                    // This path skips Pop, so the lock, OnPop, the endgame check and the Hide and
                    // Show of lower screens are all bypassed.
                    InterfaceScreen screen = Stack.Pop();
                    screen.OnClose.AddListener(
                        delegate (InterfaceScreen s)
                        {
                            Destroy(s.gameObject);
                            ClearStack(false);
                        });
                    StartCoroutine(screen.Close());
                }
                else
                {
                    SetScreenBlock(false);
                    OnStackCleared.Invoke();
                }
            }
        }

        #endregion

    }
}
