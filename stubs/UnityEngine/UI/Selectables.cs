// Stand-in for the Unity engine's UI controls (UnityEngine.UI): ColorBlock, Selectable, Button, Toggle,
// ToggleGroup, Slider, Scrollbar, ScrollRect. Clicks come through the pointer handlers (ExecuteEvents);
// colour transitions are held, not drawn; no layout or scrolling of content is computed.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        [field: SerializeField] public Graphic targetGraphic { get; set; }
        [field: SerializeField] public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        /// <summary>
        /// Only the flag is read here; Unity's also returns false when a parent CanvasGroup does
        /// not allow interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        /// <summary>Shown (renderer alpha 1) while on, hidden (0) while off.</summary>
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
            }
        }

        /// <summary>Fires onValueChanged only on a change. Turning on inside a group first turns the others
        /// off (their callbacks run while this one is already on), then this toggle's callback runs.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Turning off inside a group always succeeds here, with no allowSwitchOff setting;
                // Unity's Toggle stays on when it is the group's last toggle on and the group does
                // not allow switching off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null && m_Group.isActiveAndEnabled && IsActive()) m_Group.NotifyToggleOn(this);
                PlayEffect();
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A click flips the toggle; a group refuses turning its active toggle off.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && m_Group.isActiveAndEnabled) return;
            isOn = !m_IsOn;
        }

        protected override void OnEnable()
        {
            if (m_Group != null) m_Group.RegisterToggle(this);
            PlayEffect();
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }

        private void PlayEffect()
        {
            if (graphic != null) graphic.m_RendererAlpha = m_IsOn ? 1f : 0f;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>Turns every other toggle of the group off (with their callbacks).</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        [field: SerializeField] public RectTransform fillRect { get; set; }
        [field: SerializeField] public RectTransform handleRect { get; set; }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }
        /// <summary>Clamped to the slider's range [0, 1]; onValueChanged fires only on a change.</summary>
        public virtual float value { get { return m_Value; } set { Set(value); } }

        public float normalizedValue
        {
            get { return m_Value; }
            set { this.value = value; }
        }

        /// <summary>
        /// The range is fixed at [0, 1] here and fillRect and handleRect are never moved; Unity's
        /// Slider clamps to minValue and maxValue, can round to whole numbers and repositions the
        /// fill and handle.
        /// </summary>
        private void Set(float input)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } }

        /// <summary>Clamped to [0, 1]; onValueChanged fires only on a change.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>Holds the vertical scroll position (1 = top, as in Unity) and mirrors it to and from its scrollbar;
    /// the content is not moved.</summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private float m_VerticalPosition = 1f;
        [SerializeField] private Scrollbar m_VerticalScrollbar;

        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { Wire(false); m_VerticalScrollbar = value; Wire(true); } }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalPosition; }
            set
            {
                if (m_VerticalPosition == value) return;
                m_VerticalPosition = value;
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.value = value;
            }
        }

        private void SetVertical(float v) { verticalNormalizedPosition = v; }

        private void Wire(bool on)
        {
            if (on && !isActiveAndEnabled) return;
            if (m_VerticalScrollbar != null) { m_VerticalScrollbar.onValueChanged.RemoveListener(SetVertical); if (on) m_VerticalScrollbar.onValueChanged.AddListener(SetVertical); }
        }

        protected override void OnEnable() { Wire(true); }
        protected override void OnDisable() { Wire(false); }
    }
}
