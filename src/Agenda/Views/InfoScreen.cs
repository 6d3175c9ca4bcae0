/*
 * Runs a help screen whose topic buttons each reveal one panel of topic information. Start wires
 * every button in InfoParts to SetupInfo and wires the back button to Interface.Instance.Pop.
 * OnEnable derives the two button colour blocks that SetupInfo and DeselectTopics swap between.
 * The ShouldDeselectTopics flag links SetupSelectedTopic to Show: a topic chosen before the screen
 * appears stays selected, and otherwise Show clears every selection. Open and Close pause and
 * restore camera control and game time, and Close fires OnClose only after
 * ShowableElementsHideTime.
 */
using System.Collections;
using System.Collections.Generic;
using Agenda.Map;
using Agenda.Timing;
using Agenda.Views.WorldView;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views
{
    public class InfoScreen : InterfaceScreen
    {
        [Header("Info Screen UI Parts")]
        public Button BackButton;
        public Text TopicDetailTitleText;
        public Text DefaultDetailTitleText;
        /// <summary>
        /// Both blocks are overwritten in OnEnable from the first topic button, so values set in
        /// the inspector do not last.
        /// </summary>
        public ColorBlock InfoButtonDefaultColorBlock;
        public ColorBlock InfoButtonPressedColorBlock;

        [Header("Hiding")]
        public float ShowableElementsShowTime = 1.0f;
        public float ShowableElementsHideTime = 1.0f;

        [Header("Info objects")] 
        public List<InfoContainer> InfoParts = new List<InfoContainer>();

        public InfoContainer CurrentContainer;

        /// <summary>
        /// Cleared by SetupSelectedTopic and set again by Close; while it is false, Show leaves the
        /// current topic selected.
        /// </summary>
        private bool ShouldDeselectTopics = true;

        //
        // Start
        //
        public void OnEnable()
        {
            // Needs at least one entry in InfoParts. The pressed block is the default block with
            // its normal and highlighted colours replaced by the pressed colour, so the active
            // topic button keeps looking pressed. OnEnable runs during Instantiate, so both blocks
            // exist before Interface calls SetupSelectedTopic.
            InfoButtonDefaultColorBlock = InfoParts[0].Button.colors;
            InfoButtonPressedColorBlock = InfoButtonDefaultColorBlock;
            Color pressedColor = InfoButtonPressedColorBlock.pressedColor;
            InfoButtonPressedColorBlock.normalColor = pressedColor;
            InfoButtonPressedColorBlock.highlightedColor = pressedColor;
        }

        public override void Start()
        {
            base.Start();
            UpdateTitles();
            for (int i = 0; i < InfoParts.Count; ++i)
            {
                InfoContainer container = InfoParts[i];
                // The per-iteration copy gives each delegate its own container; capturing
                // InfoParts[i] through the shared loop counter would read i after the loop has
                // ended.
                container.Button.onClick.AddListener(delegate { SetupInfo(container); });
            }
            // Back pops whatever screen is on top of the stack, and Interface ignores the pop
            // while a transition is running.
            BackButton.onClick.AddListener(delegate { Interface.Instance.Pop();});

            HideElementsInstant();
            Localization.Locale.Instance.OnLanguageChanged.AddListener(OnLanguageChanged);
        }

        private void UpdateTitles()
        {
            for (int i = 0; i < InfoParts.Count; i++)
            {
                // Each label is written to the first Text under its button and looked up by
                // TitleKey, so it follows the current language.
                InfoParts[i].Button.GetComponentInChildren<Text>().text = Localization.Locale.Get(InfoParts[i].TitleKey);
            }
        }

        private void OnDisable()
        {
            if(Localization.Locale.RawInstance != null)
                Localization.Locale.Instance.OnLanguageChanged.RemoveListener(OnLanguageChanged);
        }

        private void OnLanguageChanged(Localization.LanguageData d)
        {
            UpdateTitles();
        }
        //
        // Setup
        //
        private void SetupInfo(InfoContainer infoContainer)
        {
            CurrentContainer = infoContainer;
            for (int i = 0; i < InfoParts.Count; i++)
            {
                if (InfoParts[i] != infoContainer)
                {
                    InfoParts[i].Button.colors = InfoButtonDefaultColorBlock;
                    InfoParts[i].TopicInfoParent.SetActive(false);
                }
            }
            
            infoContainer.TopicInfoParent.SetActive(true);
            infoContainer.Button.Select();
            infoContainer.Button.colors = InfoButtonPressedColorBlock;
            DefaultDetailTitleText.enabled = false;
            TopicDetailTitleText.enabled = true;
            TopicDetailTitleText.text = Localization.Locale.Get(infoContainer.TitleKey);
        }

        public void SetupSelectedTopic(InfoTopicType topicType)
        {
            // The enum's integer value is used as the index, so InfoTopicType order must match
            // InfoParts order; a value of 2 opens InfoParts[2].
            SetupInfo(InfoParts[(int)topicType]);
            ShouldDeselectTopics = false;
        }

        //
        // Deselect
        //
        private void DeselectTopics()
        {
            for (int i = 0; i < InfoParts.Count; i++)
            {
                InfoParts[i].TopicInfoParent.SetActive(false);
                InfoParts[i].Button.colors = InfoButtonDefaultColorBlock;
            }
            DefaultDetailTitleText.enabled = true;
            TopicDetailTitleText.enabled = false;
        }

        //
        // Tween
        //
        public override IEnumerator Show()
        {
            ShowElementsTimed();
            WorldViewAgenda.Instance.Hide();
            // Skipped when a topic was chosen before showing, so the screen opens on that topic
            // instead of the default title.
            if (ShouldDeselectTopics)
            {
                DeselectTopics();
            }
            yield return new WaitForSeconds(ShowableElementsShowTime);
            OnShow.Invoke(this);
        }

        public override IEnumerator Open()
        {
            // Camera control and game time are stopped while the screen is open; Close gives
            // both back.
            WorldCamera.Instance.ControlEnabled = false;
            TimeManager.Instance.SetTimeScale(TimeScale.Paused);
            OnOpen.Invoke(this);
            yield break;
        }

        public override IEnumerator Hide()
        {
            HideElementsTimed();
            OnHide.Invoke(this);
            yield break;
        }

        public override IEnumerator Close()
        {
            HideElementsTimed();
            WorldViewAgenda.Instance.Show();
            WorldCamera.Instance.ControlEnabled = true;
            TimeManager.Instance.SetSafePlayerChoice();
            ShouldDeselectTopics = true;
            // OnClose fires only after the hide time, and Pop's listener on it destroys this
            // screen and releases the transition lock.
            yield return new WaitForSeconds(ShowableElementsHideTime);
            OnClose.Invoke(this);
            yield break;
        }
    }
}
