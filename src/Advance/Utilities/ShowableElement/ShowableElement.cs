using UnityEngine;

namespace Advance.Utilities.ShowableElement
{
    public enum ShowableElementState
    {
        Hidden,
        Showing,
        Shown,
        Hiding
    }

    /// <summary>
    /// An element that is shown and hidden by a tween between its hidden value and the shown value
    /// it was designed with. A timed show always starts from the hidden value, and a timed hide
    /// runs from the current value even when the element is already hidden. The designed state
    /// counts as Shown.
    /// </summary>
    public abstract class ShowableElement : MonoBehaviour
    {
        public float Duration = 0.5f;

        /// <summary>
        /// Raised when a timed hide has ended; HideInstant does not raise it.
        /// </summary>
        public SafeEvent<ShowableElement> OnHide = new SafeEvent<ShowableElement>();

        public ShowableElementState State { get; set; }

        private GoTween _tween;
        private bool _isCaptured;

        protected virtual void Awake()
        {
            Capture();
        }

        /// <summary>
        /// Records the designed (shown) value once.
        /// </summary>
        private void Capture()
        {
            if (_isCaptured)
                return;
            _isCaptured = true;
            State = ShowableElementState.Shown;
            CaptureShownValue();
        }

        protected abstract void CaptureShownValue();

        protected abstract object TweenTarget { get; }

        /// <summary>
        /// Sets the shown or the hidden value at once.
        /// </summary>
        protected abstract void SetShown(bool shown);

        /// <summary>
        /// Adds the tween of the member to its shown or hidden value.
        /// </summary>
        protected abstract void AddTweenTo(GoTweenConfig config, bool shown);

        public void ShowTimed()
        {
            Capture();
            SetShown(false);
            Play(true, ShowableElementState.Showing, ShowableElementState.Shown);
        }

        public void HideTimed()
        {
            Capture();
            Play(false, ShowableElementState.Hiding, ShowableElementState.Hidden);
        }

        public void ShowInstant()
        {
            Capture();
            StopTween();
            SetShown(true);
            State = ShowableElementState.Shown;
        }

        /// <summary>
        /// Ignored while a timed show runs: screens hide their elements in Start, after the push
        /// has already started showing them.
        /// </summary>
        public void HideInstant()
        {
            Capture();
            if (State == ShowableElementState.Showing)
                return;
            StopTween();
            SetShown(false);
            State = ShowableElementState.Hidden;
        }

        private void Play(bool shown, ShowableElementState running, ShowableElementState ended)
        {
            StopTween();
            State = running;
            var config = new GoTweenConfig();
            config.onComplete(t =>
            {
                State = ended;
                if (ended == ShowableElementState.Hidden)
                    OnHide.Invoke(this);
            });
            AddTweenTo(config, shown);
            _tween = Go.to(TweenTarget, Duration, config);
        }

        private void StopTween()
        {
            if (_tween != null)
                _tween.destroy();
            _tween = null;
        }
    }
}
