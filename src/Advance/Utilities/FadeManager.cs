/*
 * Fades a full-screen UI Image by tweening its color with GoTween, and other scripts reach it
 * through one static instance. The two flags and two tween handles are shared state. Starting
 * either fade cancels the opposite tween and clears its flag. Each tween's completion callback
 * raises the matching SafeEvent and clears its own flag. Both tweens run on unscaled time, and
 * every scene load starts a fade-in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Advance.Utilities
{
    public class FadeManager : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake, so the most recently awoken FadeManager is the one other scripts
        /// reach.
        /// </summary>
        public static FadeManager Instance;

        public Image Image;

        public float FadeInDelay, FadeOutDelay;

        [SerializeField]
        private bool _isFadingIn, _isFadingOut;

        private GoTween _fadingInTween, _fadingOutTween;
        
        public bool IsFadingOut { get { return _isFadingOut; } }

        public Color FadeInStartColor = Color.black;
        public Color FadeInEndColor = new Color(0, 0, 0, 1);
        public float FadeInDuration = 1.0f;

        public Color FadeOutStartColor = new Color(0, 0, 0, 1);
        public Color FadeOutEndColor = Color.black;
        public float FadeOutDuration = 1.0f;

        public SafeEvent OnFadingOutDone = new SafeEvent();
        public SafeEvent OnFadingInDone = new SafeEvent();

        /// <summary>
        /// The tweens are given this object and the property name as a string, so renaming this
        /// property breaks both fades.
        /// </summary>
        public Color ImageColor
        {
            get
            {
                return Image.color;
            }
            set
            {
                Image.color = value;
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// A duration of 0.001 or less, including the default -1, falls back to FadeInDuration;
        /// FadeIn(0.5f) runs for 0.5 seconds, FadeIn() for FadeInDuration.
        /// </summary>
        public void FadeIn(float duration = -1, Action<AbstractGoTween> onCompleted = null)
        {
            Debug.Log("FadeManager FadingIn");
            if (_isFadingIn)
                return;
            if (_isFadingOut)
            {
                _isFadingOut = false;
                if (_fadingOutTween != null)
                    _fadingOutTween.destroy();
            }

            _isFadingIn = true;
            Image.color = FadeInStartColor;
            var fadeConfig = new GoTweenConfig().colorProp("ImageColor", FadeInEndColor, false);
            fadeConfig.onComplete(t =>
            {
                OnFadingInDone.Invoke();
                _isFadingIn = false;
            });
            fadeConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
            // Delays no greater than float.Epsilon count as no delay.
            if (FadeInDelay > float.Epsilon)
                fadeConfig.setDelay(FadeInDelay);

            var foundDuration = FadeInDuration;
            if (duration > 0.001f)
                foundDuration = duration;

            _fadingInTween = new GoTween(this, foundDuration, fadeConfig, onCompleted);
            Go.addTween(_fadingInTween);

            ScreenBlock.Instance.BlockScreenDelayed(FadeInDelay, false);
        }

        public void FadeOut(Action<AbstractGoTween> onCompleted = null)
        {
            Debug.Log("FadeManager FadingOut");
            if (_isFadingOut)
                return;
            // When a fade-in is interrupted, the color stays where the fade-in stopped, so the
            // fade-out continues from there instead of jumping to FadeOutStartColor.
            if (_isFadingIn)
            {
                if (_fadingInTween != null)
                    _fadingInTween.destroy();

                _isFadingIn = false;
            }
            else
                Image.color = FadeOutStartColor;

            ScreenBlock.Instance.BlockScreen(true);

            _isFadingOut = true;
            var fadeConfig = new GoTweenConfig().colorProp("ImageColor", FadeOutEndColor, false);
            fadeConfig.onComplete(t =>
            {
                OnFadingOutDone.Invoke();
                _isFadingOut = false;
            });
            fadeConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

            if (FadeOutDelay > float.Epsilon)
                fadeConfig.setDelay(FadeOutDelay);

            _fadingOutTween = new GoTween(this, FadeOutDuration, fadeConfig, onCompleted);
            Go.addTween(_fadingOutTween);
        }

        void OnLevelWasLoaded(int level)
        {
            // Unity calls this after each scene load, so every newly loaded scene begins with a
            // fade-in.
            Debug.Log("FadeManager. on level was loaded " + level + " " + Application.loadedLevelName);
            FadeIn();
        }
    }
}
