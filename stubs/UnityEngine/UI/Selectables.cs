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

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        [field: SerializeField] public Graphic targetGraphic { get; set; }
        [field: SerializeField] public Transition transition { get; set; } = Transition.ColorTint;
        [field: SerializeField] public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        protected bool isPointerInside { get; private set; }
        protected bool isPointerDown { get; private set; }

        /// <summary>Interactable itself and not turned off by an enclosing CanvasGroup.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.Allows(transform, g => g.interactable);
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable()) Select();
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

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
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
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
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null && m_Group.isActiveAndEnabled && IsActive()) m_Group.NotifyToggleOn(this);
                PlayEffect();
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A click flips the toggle; a group without allowSwitchOff refuses turning its active toggle off.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && m_Group.isActiveAndEnabled && !m_Group.allowSwitchOff) return;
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
        [field: SerializeField] public bool allowSwitchOff { get; set; }
        private List<Toggle> m_Toggles = new List<Toggle>();

        private List<Toggle> Toggles { get { return m_Toggles ??= new List<Toggle>(); } }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle)) Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        /// <summary>Turns every other toggle of the group off (with their callbacks).</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public bool AnyTogglesOn() { return Toggles.Exists(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return Toggles.FindAll(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            foreach (Toggle t in Toggles.ToArray()) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        [field: SerializeField] public RectTransform fillRect { get; set; }
        [field: SerializeField] public RectTransform handleRect { get; set; }
        [field: SerializeField] public Direction direction { get; set; }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        /// <summary>Clamped to [minValue, maxValue] (rounded with wholeNumbers); onValueChanged fires only on a change.</summary>
        public virtual float value { get { return m_Value; } set { Set(value); } }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        [field: SerializeField] public RectTransform handleRect { get; set; }
        [field: SerializeField] public Direction direction { get; set; }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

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

    /// <summary>Holds the scroll position (1 = top / left... as in Unity) and mirrors it to and from its scrollbars;
    /// the content is not moved.</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [field: SerializeField] public RectTransform content { get; set; }
        [field: SerializeField] public RectTransform viewport { get; set; }
        [field: SerializeField] public bool horizontal { get; set; } = true;
        [field: SerializeField] public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { Wire(false); m_HorizontalScrollbar = value; Wire(true); } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { Wire(false); m_VerticalScrollbar = value; Wire(true); } }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetPosition(0, value); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetPosition(1, value); } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetPosition(0, value.x); SetPosition(1, value.y); }
        }

        private void SetPosition(int axis, float v)
        {
            if ((axis == 0 ? m_NormalizedPosition.x : m_NormalizedPosition.y) == v) return;
            m_NormalizedPosition = axis == 0 ? new Vector2(v, m_NormalizedPosition.y) : new Vector2(m_NormalizedPosition.x, v);
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.value = v;
            m_OnValueChanged.Invoke(m_NormalizedPosition);
        }

        private void SetHorizontal(float v) { SetPosition(0, v); }
        private void SetVertical(float v) { SetPosition(1, v); }

        private void Wire(bool on)
        {
            if (on && !isActiveAndEnabled) return;
            if (m_HorizontalScrollbar != null) { m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontal); if (on) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontal); }
            if (m_VerticalScrollbar != null) { m_VerticalScrollbar.onValueChanged.RemoveListener(SetVertical); if (on) m_VerticalScrollbar.onValueChanged.AddListener(SetVertical); }
        }

        protected override void OnEnable() { Wire(true); }
        protected override void OnDisable() { Wire(false); }
    }
}
