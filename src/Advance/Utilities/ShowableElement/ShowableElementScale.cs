using UnityEngine;

namespace Advance.Utilities.ShowableElement
{
    /// <summary>
    /// Scales its transform between zero (hidden) and the scale it has at Awake (shown) over
    /// Duration seconds.
    /// </summary>
    public class ShowableElementScale : ShowableElement
    {
        private Vector3 _shownScale;

        protected override void CaptureShownValue()
        {
            _shownScale = transform.localScale;
        }

        protected override object TweenTarget
        {
            get { return transform; }
        }

        protected override void SetShown(bool shown)
        {
            transform.localScale = shown ? _shownScale : Vector3.zero;
        }

        protected override void AddTweenTo(GoTweenConfig config, bool shown)
        {
            config.scale(shown ? _shownScale : Vector3.zero);
        }
    }
}
