/*
 * Runs a collectible resource popup placed on the world map. Setup picks the sprite, colours and
 * pickup effect for the aspect from ResourcePopupManager and the UI theme. It also starts a
 * pulsing highlight, subscribes to day ticks and zoom changes, and plays the scale-in tween. Once
 * a scale tween completes, Update eases the item's scale toward a zoom-dependent target. Resolve
 * applies the reward, and OnDayTick expires the item after its duration. Both paths go through
 * Despawn, which shrinks the item to zero and destroys it.
 */
using Advance.Unity;
using Advance.Unity.GoTweenExtension;
using Advance.Unity.UI.Theme;
using Advance.Unity.Utilities;
using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Timing;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.WorldActivity
{
    public class ResourcePopupItem : MonoBehaviour
    {
        [Header("Setup")]
        private AspectType _aspectType;
        /// <summary>
        /// Set by Setup and applied with the ResourceGain modifier when the item is resolved.
        /// </summary>
        public ResourceCost Reward;
        public int TotalDurationInDays;
        /// <summary>
        /// Counts day ticks since Setup; the item expires when this reaches TotalDurationInDays.
        /// </summary>
        public int CurrentDurationInDays;

        [Header("UI")]
        public Button ResolveButton;
        public Image AspectImage;
        public GoTweenSimpleScale ScaleTween;
        
        /// <summary>
        /// Set true only in scale tween completion callbacks, and cleared by OnPush and Despawn, so
        /// Update never competes with a running ScaleTween.
        /// </summary>
        bool _isScalingByZoom = false;

        GameObject _pickupPrefabEffect;

        /// <summary>
        /// Once set, it is never cleared. It makes Resolve, OnDayTick, OnPush and OnPop do nothing.
        /// </summary>
        private bool _isDespawning;

        [Header("Highlight")]
        public GoTweenSimpleColorGraphic TweenGraphic;

        private Transform _myTransform;

        [Header("Zoom scaling")] 
        public bool IsScalingByZoomAllowed = true;
        
        /// <summary>
        /// Maps zoom onto scale together with ZoomThreshold. With the defaults, a zoom of −20 gives
        /// 1, −5 gives 0.2 and −12.5 gives 0.6; values outside the threshold clamp to those ends.
        /// </summary>
        public RangeFloat ZoomScale = new RangeFloat(0.2f, 1f);
        public RangeFloat ZoomThreshold = new RangeFloat(-20f, -5f);
        public float DesiredScale = 1f;
        public float CurrentScale = 1f;
        /// <summary>
        /// Easing rate for Update; the per-frame factor is Time.deltaTime times this value.
        /// </summary>
        public float ZoomingTimeScale = 1f;

        /// <summary>
        /// The scale OnPop tweens the item back to before zoom scaling resumes.
        /// </summary>
        public Vector3 _regionShowScale = new Vector3(0.01f, 0.01f, 1f);

        [Header("FloatingText")] 
        public float FloatingTextYOffset = 1f;

        /// <summary>
        /// x is the highlight's start alpha and y its end alpha, both applied to the aspect colour.
        /// </summary>
        public Vector2 TweenGraphicStartEndAlpha = new Vector2(0, 0.5f);

        void Awake()
        {
            _myTransform = transform;
        }

        /// <summary>
        /// Shrinks the item to zero and pauses zoom scaling, unless it is despawning.
        /// </summary>
        void OnPush(InterfaceScreen screen)
        {
            if (_isDespawning == false)
            {
                _isScalingByZoom = false;
                ScaleTween.ScaleData.To = Vector3.zero;
                ScaleTween.StartTween();
            }
        }

        /// <summary>
        /// Grows the item back to _regionShowScale only when no screen is left on the stack. Zoom
        /// scaling resumes when that tween completes.
        /// </summary>
        void OnPop(InterfaceScreen screen)
        {
            Debug.Log("Resource popup item POP stack count " + Interface.Instance.Stack.Count);
            
            if (Interface.Instance.Stack.Count == 0 && _isDespawning == false)
            {
                ScaleTween.ScaleData.To = _regionShowScale;
                ScaleTween.StartTween(t => _isScalingByZoom = true);
            }
        }

        /// <summary>
        /// Must run once, after Awake, because it adds the listeners that OnDestroy removes and
        /// starts the scale-in tween.
        /// </summary>
        public void Setup(AspectType aspect, ResourceCost reward, int totalDurationInDays)
        {
            Color tweenGraphicColor = Color.white;

            _aspectType = aspect;
            
            switch (aspect)
            {
                case AspectType.Economy:
                    AspectImage.sprite = ResourcePopupManager.Instance.EconomySprite;
                    // The chained assignment gives the icon, the button image and the highlight
                    // colour the same themed aspect colour.
                    AspectImage.color =
                    ResolveButton.GetComponent<Image>().color = 
                    tweenGraphicColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectEconomy);
                    _pickupPrefabEffect = ResourcePopupManager.Instance.EconomyEffectPrefab;
                    break;
                case AspectType.Politics:
                    AspectImage.sprite = ResourcePopupManager.Instance.PoliticsSprite;
                    AspectImage.color =
                        ResolveButton.GetComponent<Image>().color = tweenGraphicColor= UIThemeManager.Instance.GetColor(UIColorElementType.AspectPolitics);
                    _pickupPrefabEffect = ResourcePopupManager.Instance.PoliticsEffectPrefab;
                    break;
                case AspectType.Military:
                    AspectImage.sprite = ResourcePopupManager.Instance.MilitarySprite;
                    AspectImage.color =
                        ResolveButton.GetComponent<Image>().color = tweenGraphicColor= UIThemeManager.Instance.GetColor(UIColorElementType.AspectMilitary);

                    _pickupPrefabEffect = ResourcePopupManager.Instance.MilitaryEffectPrefab;
                    break;
                case AspectType.Science:
                    AspectImage.sprite = ResourcePopupManager.Instance.ScienceSprite;
                    AspectImage.color =
                        ResolveButton.GetComponent<Image>().color = tweenGraphicColor= UIThemeManager.Instance.GetColor(UIColorElementType.AspectScience);

                    _pickupPrefabEffect = ResourcePopupManager.Instance.ScienceEffectPrefab;
                    break;
                case AspectType.Media:
                    AspectImage.sprite = ResourcePopupManager.Instance.MediaSprite;
                    AspectImage.color =
                        ResolveButton.GetComponent<Image>().color = tweenGraphicColor= UIThemeManager.Instance.GetColor(UIColorElementType.AspectMedia);

                    _pickupPrefabEffect = ResourcePopupManager.Instance.MediaEffectPrefab; 
                    break;
                // An unlisted aspect leaves the sprite and pickup effect unset, and the highlight
                // white.
                default:
                    break;
            }

            //play tween graphic
            tweenGraphicColor.a = TweenGraphicStartEndAlpha.x;
            TweenGraphic.ColorData.From = tweenGraphicColor;
            tweenGraphicColor.a = TweenGraphicStartEndAlpha.y;
            TweenGraphic.ColorData.To = tweenGraphicColor;
            // Applies the start colour at once, so the highlight does not show its previous colour
            // before the tween's first update.
            TweenGraphic.MyGraphic.color = TweenGraphic.ColorData.From;
            TweenGraphic.StartTween();

            Reward = reward;
            TotalDurationInDays = totalDurationInDays;
            
            TimeManager.Instance.OnDayTick.AddListener(OnDayTick);
            WorldCamera.Instance.OnDesiredZoomChanged.AddListener(OnZoomChanged);

            var currentCameraZoomFactor = Mathf.InverseLerp(ZoomThreshold.Min, ZoomThreshold.Max, WorldCamera.Instance.Zoom);

            // Both values start at the zoom-based target. The completion callback below then
            // replaces CurrentScale with the tween's end scale, so Update eases from there toward
            // DesiredScale.
            CurrentScale = DesiredScale = Mathf.Lerp(ZoomScale.Max, ZoomScale.Min, currentCameraZoomFactor);
            
            ResourcePopupManager.Instance.OnResourcePopupShown.Invoke();
            
            ScaleTween.StartTween(t =>
            {
                CurrentScale = ScaleTween.ScaleData.To.x;
                _isScalingByZoom = true;
            });
        }

        /// <summary>
        /// A second click, or a click after expiry, does nothing because Despawn has already set
        /// _isDespawning.
        /// </summary>
        public void Resolve()
        {
            if (false == _isDespawning)
            {
                Reward.Apply(AgencyUpgradeModifierType.ResourceGain);
                
                ResourcePopupManager.Instance.OnResourcePopupCollected.Invoke();
                
                Despawn(true);
            }
        }

        /// <summary>
        /// Only updates the target; Update applies it while zoom scaling is active.
        /// </summary>
        private void OnZoomChanged(float oldZoom, float newZoom)
        {
            var currentZoomFactor = Mathf.InverseLerp(ZoomThreshold.Min, ZoomThreshold.Max, newZoom);
            DesiredScale = Mathf.Lerp(ZoomScale.Max, ZoomScale.Min, currentZoomFactor);
        }

        void Update()
        {
            if (_isScalingByZoom && IsScalingByZoomAllowed)
            {
                // Each frame moves CurrentScale by the fraction Time.deltaTime × ZoomingTimeScale
                // of the gap, e.g. 0.02 s × 1 = 2%; the factor is clamped at 1.
                CurrentScale = Mathf.Lerp(CurrentScale, DesiredScale, Time.deltaTime * ZoomingTimeScale);
                _myTransform.localScale = Vector3.one*CurrentScale;
            }
        }

        /// <summary>
        /// With TotalDurationInDays 30 and a count starting at 0, the 30th tick expires the item. A
        /// duration of 0 or less expires it on the first tick.
        /// </summary>
        private void OnDayTick()
        {
            if (false == _isDespawning)
            {
                CurrentDurationInDays++;

                if (CurrentDurationInDays >= TotalDurationInDays)
                {
                    _isDespawning = true;
                    Despawn(false);
                }
            }
        }

        /// <summary>
        /// Sets the flags that stop every other handler, disables the button, and, when the item
        /// was collected, spawns the floating text and pickup effect before shrinking and
        /// destroying the item.
        /// </summary>
        void Despawn(bool isPickedUp)
        {
            _isDespawning = true;
            
            _isScalingByZoom = false;

            ResolveButton.interactable = false;
            
            if (isPickedUp)
            {
                var floatingText = Instantiate(ResourcePopupManager.Instance.WorldSpaceFloatingTextPrefab, _myTransform.position + Vector3.up * FloatingTextYOffset, Quaternion.identity);
                
                floatingText.transform.SetParent(WorldActivityDisplayManager.Instance.transform, true);
                // The floating text shows the reward amount for this aspect with the ResourceGain
                // modifier applied.
                floatingText.Setup(_aspectType, Reward.ModifiedCost(_aspectType, AgencyUpgradeModifierType.ResourceGain));

                var collectEffect = Instantiate(_pickupPrefabEffect, _myTransform.position + Vector3.up * FloatingTextYOffset,
                    Quaternion.identity);

                //set popup manager as parent for gameObject to save its position
                collectEffect.transform.SetParent(ResourcePopupManager.Instance.transform);
            }
            
            // Stopping the running tween and starting from the current scale avoids a jump. The
            // GameObject is destroyed only when the shrink completes.
            ScaleTween.StopTween();
            ScaleTween.ScaleData.From = _myTransform.localScale;
            ScaleTween.ScaleData.To = Vector3.zero;
            ScaleTween.StartTween(t => { Destroy(gameObject);});
        }

        void OnDestroy()
        {
            // TimeManager.Instance and WorldCamera.Instance must still exist when this is destroyed.
            TimeManager.Instance.OnDayTick.RemoveListener(OnDayTick);
            WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener(OnZoomChanged);
        }
    }
}
