/*
 * A modal message box screen that grows its panel, fades in a dimmed background, plays a sound and
 * shows its elements, with the OK button appearing last. Start records the background's editor
 * color and zeroes the panel scale and background alpha, so Show always has a collapsed starting
 * point. Open pauses game time and locks the world camera. Close restores the player's time
 * control and unlocks the camera only when no other screen remains on the Interface stack. Hide
 * and Close both shrink the panel and clear the background, but only Close gives back time and
 * camera control.
 */
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities.ShowableElement;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Map;
using Agenda.Sound;
using Agenda.Localization;
using Agenda.Timing;

namespace Agenda.Views
{
    public class MessageBox : InterfaceScreen
    {
        public RectTransform Panel;
        public Image Background;
        public Image Image;
        public Text Header;
        public Text Text;
        public Button OkButton;

        public string OkKey = "message_box.ok";

        public List<ShowableElementPositionUI> ShowableElements = new List<ShowableElementPositionUI>();

        public float ScaleDuration;
        public GoEaseType ScaleEaseType;
        public float ButtonScaleDelay;
        public float ButtonScaleDuration;
        public GoEaseType ButtonScaleEaseType;
        public float BackgroundColorDuration;
        public GoEaseType BackgroundColorEaseType;

        public AudioClip AudioClip;
        /// <summary>
        /// When true, the sound waits until the panel has grown and the showable elements have
        /// started; otherwise it plays as soon as Show begins.
        /// </summary>
        public bool IsPlayingSoundAfterShowableElements;

        /// <summary>
        /// Set only when Start found a non-transparent background; Show then fades up to
        /// _originalBackgroundColor instead of fading from transparent.
        /// </summary>
        private bool _backgroundColorSet;
        private Color _originalBackgroundColor;

        public override void Start()
        {
            OkButton.GetComponentInChildren<Text>().text = Locale.Get(OkKey);
            OkButton.onClick.AddListener(() => { Interface.Instance.Pop(); });
            // A scale magnitude above 0.001 counts as visible; a unit scale (1,1,1) has a
            // magnitude of about 1.73, so it is reset to zero.
            if(Panel.transform.localScale.magnitude > 0.001f)
            {
                Panel.transform.localScale = Vector3.zero;
            }
            // The editor color is saved and the image made fully transparent, so Show can fade
            // back up to that color.
            if (Background.color != new Color(0f, 0f, 0f, 0f))
            {
                _originalBackgroundColor = Background.color;
                _backgroundColorSet = true;
                Background.color = new Color(0f, 0f, 0f, 0f);
            }
        }

        public override IEnumerator Show()
        {
            OnShow.Invoke(this);
            if(!IsPlayingSoundAfterShowableElements)
            {
                if (AudioClip != null)
                {
                    SoundBridge.Instance.TryPlayingSoundEffect(AudioClip);
                }
                else
                {
                    SoundBridge.Instance.PlayMessageBoxSound();
                }
            }
            // A collapsed panel is tweened up to scale 1. Otherwise Go.from starts the tween at
            // scale 0 and ends at the current scale, so both paths finish with the panel shown.
            if (Panel.transform.localScale.magnitude < 0.001f)
            {
                var scaleConfig = new GoTweenConfig();
                scaleConfig.scale(1f);
                scaleConfig.setEaseType(ScaleEaseType);
                Go.to(Panel, ScaleDuration, scaleConfig);
            }
            else
            {
                var scaleConfig = new GoTweenConfig();
                scaleConfig.scale(0f);
                scaleConfig.setEaseType(ScaleEaseType);
                Go.from(Panel, ScaleDuration, scaleConfig);
            }

            // The button is locked and collapsed, then scaled up after ButtonScaleDelay. Only the
            // tween's completion makes it clickable, so OK cannot be pressed mid-animation.
            OkButton.interactable = false;
            OkButton.transform.localScale = Vector3.zero;
            var buttonScaleConfig = new GoTweenConfig();
            buttonScaleConfig.setDelay(ButtonScaleDelay);
            buttonScaleConfig.scale(1f);
            buttonScaleConfig.setEaseType(ButtonScaleEaseType);
            buttonScaleConfig.onComplete(t => { OkButton.interactable = true; });
            Go.to(OkButton.transform, ButtonScaleDuration, buttonScaleConfig);

            var backgroundColorConfig = new GoTweenConfig();
            if(_backgroundColorSet)
            {
                backgroundColorConfig.colorProp("color", _originalBackgroundColor);
                backgroundColorConfig.setEaseType(BackgroundColorEaseType);
                Go.to(Background, BackgroundColorDuration, backgroundColorConfig);
            }
            else
            {
                backgroundColorConfig.colorProp("color", new Color(0f, 0f, 0f, 0f));
                backgroundColorConfig.setEaseType(BackgroundColorEaseType);
                Go.from(Background, BackgroundColorDuration, backgroundColorConfig);
            }

            // Elements appear only after the panel's scale tween has had ScaleDuration to finish.
            yield return new WaitForSeconds(ScaleDuration);

            int i = 0;
            while (i < ShowableElements.Count)
            {
                ShowableElements[i].ShowTimed();
                i++;
            }
            if(IsPlayingSoundAfterShowableElements)
            {
                if(AudioClip != null)
                {
                    SoundBridge.Instance.TryPlayingSoundEffect(AudioClip);
                }
                else
                {
                    SoundBridge.Instance.PlayMessageBoxSound();
                }
            }
            yield break;
        }
        public override IEnumerator Open()
        {
            // Disable just manual time changing, cause it may want to stay
            // paused to read this.
            TimeManager.Instance.CanPlayerChangeTimeScale = false;
            TimeManager.Instance.SetTimeScale(TimeScale.Paused);
            // Camera control stays off while the box is open; Close turns it back on only if no
            // screen is left on the stack.
            WorldCamera.Instance.ControlEnabled = false;
            OnOpen.Invoke(this);
            yield break;
        }
        public override IEnumerator Hide()
        {
            int i = 0;
            while (i < ShowableElements.Count)
            {
				ShowableElements[i].HideTimed();
                i++;
			}
            var scaleConfig = new GoTweenConfig();
            scaleConfig.scale(0f);
            scaleConfig.setEaseType(ScaleEaseType);
            // OnHide is raised from the tween's completion, so listeners hear of it after the
            // panel has shrunk, not when this coroutine returns.
            scaleConfig.onComplete(t => { OnHide.Invoke(this); });
            Go.to(Panel, ScaleDuration, scaleConfig);
            var backgroundColorConfig = new GoTweenConfig();
            backgroundColorConfig.colorProp("color", new Color(0f, 0f, 0f, 0f));
            backgroundColorConfig.setEaseType(BackgroundColorEaseType);
            Go.to(Background, BackgroundColorDuration, backgroundColorConfig);
            // Keeps OK from being clicked again while the box is hiding.
            OkButton.interactable = false;
            yield break;
        }
        
        public override IEnumerator Close()
        {
            OnCloseStarted.Invoke(this);
            TimeManager.Instance.CanPlayerChangeTimeScale = true;
            // Re-allows manual time changes and hands time back through SetSafePlayerChoice,
            // instead of leaving the pause that Open set.
            TimeManager.Instance.SetSafePlayerChoice();
            var scaleConfig = new GoTweenConfig();
            scaleConfig.scale(0f);
            scaleConfig.setEaseType(ScaleEaseType);
            Go.to(Panel, ScaleDuration, scaleConfig);
            var backgroundColorConfig = new GoTweenConfig();
            backgroundColorConfig.colorProp("color", new Color(0f, 0f, 0f, 0f));
            backgroundColorConfig.setEaseType(BackgroundColorEaseType);
            Go.to(Background, BackgroundColorDuration, backgroundColorConfig);
            OkButton.interactable = false;
            // Waits for the longer of the two tweens; with BackgroundColorDuration 0.3 and
            // ScaleDuration 0.5, it waits 0.5 seconds.
            yield return new WaitForSeconds(Mathf.Max(BackgroundColorDuration, ScaleDuration));
            // Finally, that we know everything is closed, we should enable the world camera so that
            // it can be used to zoom out or do some otherwise controlled movement set by other
            // events.
            if (Interface.Instance.Stack.Count == 0)
            {
                WorldCamera.Instance.ControlEnabled = true;
            }
            // OnClose fires last, after the camera check, so it comes only once both tweens have
            // had time to end.
            OnClose.Invoke(this);
            yield break;
        }
    }
}
