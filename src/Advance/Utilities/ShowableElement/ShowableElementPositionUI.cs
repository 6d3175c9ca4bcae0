using UnityEngine;

namespace Advance.Utilities.ShowableElement
{
    /// <summary>
    /// Slides its RectTransform between the anchored position it has at Awake (shown) and that
    /// position plus HiddenOffset (hidden) over Duration seconds.
    /// </summary>
    public class ShowableElementPositionUI : ShowableElement
    {
        public Vector2 HiddenOffset;

        private RectTransform _rectTransform;
        private Vector2 _shownPosition;

        protected override void CaptureShownValue()
        {
            _rectTransform = GetComponent<RectTransform>();
            _shownPosition = _rectTransform.anchoredPosition;
        }

        protected override object TweenTarget
        {
            get { return _rectTransform; }
        }

        protected override void SetShown(bool shown)
        {
            _rectTransform.anchoredPosition = shown ? _shownPosition : _shownPosition + HiddenOffset;
        }

        protected override void AddTweenTo(GoTweenConfig config, bool shown)
        {
            config.vector2Prop("anchoredPosition", shown ? _shownPosition : _shownPosition + HiddenOffset);
        }
    }
}
