/*
 * Shows a world-space marker whose sprite matches the most recently added aspect, hides it while
 * interface screens are pushed, and scales it with camera zoom. The first AddBreakdown call
 * subscribes to interface push/pop and camera zoom events, then shows the marker. RemoveBreakdown
 * blocks those callbacks until the next add. When the last aspect is removed, it hides the marker
 * and sets the target scale to zero. Update eases ZoomScalingTransform toward ZoomDesiredScale
 * every frame. OnDestroy removes the listeners and raises OnDestroying.
 */
using System.Collections;
using System.Collections.Generic;
using Advance.Unity;
using Advance.Unity.GoTweenExtension;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.WorldActivity
{
    public class RegionBreakdownDisplay : MonoBehaviour
    {
        //ui
        [Header("UI elements")]
        public ShowableElementScale ScaleElement;
        
        Transform scaleElementTransform;
        /// <summary>
        /// Reads ScaleElement.transform lazily on first use; Start also fills the backing field, so
        /// the lazy path only matters before Start has run.
        /// </summary>
        Transform _scaleElementTransform { get { if (scaleElementTransform == null) 
                    scaleElementTransform = ScaleElement.transform; return scaleElementTransform; } }

        public GoTweenSimpleColorGraphic ButtonColorTween;
        
        [Header("Aspect images")]
        public Image BreakdownImage;
        public Sprite EconomyBreakdown;
        public Sprite PoliticsBreakdown;
        public Sprite MilitaryBreakdown;
        public Sprite ScienceBreakdown;
        public Sprite MediaBreakdown;

        //zoom scaling
        [Header("Position Indicator")]
        public Transform ZoomScalingTransform;
        /// <summary>
        /// Easing rate for Update. The lerp factor is Time.deltaTime times this value, e.g. 0.02 s
        /// × 5 = 0.1, so each frame closes 10% of the remaining gap. Mathf.Lerp clamps the factor
        /// at 1, so a large value snaps straight to the target.
        /// </summary>
        public float ZoomScalingLerp = 5;
        
        /// <summary>
        /// Target uniform scale that Update eases toward. It is set from the zoom in AddBreakdown
        /// and OnDesiredZoomChanged, and forced to 0 when the last aspect is removed.
        /// </summary>
        float ZoomDesiredScale = 1;
        /// <summary>
        /// x is the scale at the largest zoom value of the camera window's range, y the scale at
        /// the smallest.
        /// </summary>
        public Vector2 ZoomMinMaxScale = new Vector2(1,2);

        public float ZoomLimitToShowOperationUI = 1;

        /// <summary>
        /// While false, the push, pop and zoom callbacks return at once. RemoveBreakdown clears it
        /// and AddBreakdown sets it again.
        /// </summary>
        public bool IsChangingAllowed = true;
        /// <summary>
        /// Holds each added aspect once, in order of addition. Only the most recently added aspect
        /// decides the sprite.
        /// </summary>
        public List<AspectType> AspectTypesInBackground = new List<AspectType>();

        /// <summary>
        /// Raised from OnDestroy with this instance, after the three listeners are removed.
        /// </summary>
        public SafeEvent<RegionBreakdownDisplay> OnDestroying = new SafeEvent<RegionBreakdownDisplay>();

        public int AspectsInBreakdown { get { return AspectTypesInBackground.Count; } }

        private bool _isInitialized;

        void Start()
        {
            scaleElementTransform = ScaleElement.transform;
        }

        /// <summary>
        /// Removes the listeners AddBreakdown adds. Interface.Instance and WorldCamera.Instance are
        /// dereferenced here, so both must still exist when this object is destroyed.
        /// </summary>
        void OnDestroy()
        {
            Interface.Instance.OnPush.RemoveListener(OnPush);
            Interface.Instance.OnPop.RemoveListener(OnPop);
            WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener(OnDesiredZoomChanged);

            OnDestroying.Invoke(this);
        }
        
        /// <summary>
        /// Maps the zoom inversely onto the scale range. With a range of 0–10 and newZoom 2.5,
        /// InverseLerp gives 0.25, 1 − 0.25 = 0.75, and Lerp(1, 2, 0.75) = 1.75. InverseLerp
        /// clamps, so the result never leaves ZoomMinMaxScale.
        /// </summary>
        public void OnDesiredZoomChanged(float oldZoom, float newZoom)
        {
            if(false == IsChangingAllowed) return;

            var inverseLerpZoomValue = 1-Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, newZoom);
            ZoomDesiredScale = Mathf.Lerp(ZoomMinMaxScale.x, ZoomMinMaxScale.y, inverseLerpZoomValue);
        }

        /// <summary>
        /// Only the x component of the current scale is read, so the transform stays uniform. After
        /// the first AddBreakdown it starts at zero and grows toward ZoomDesiredScale.
        /// </summary>
        void Update()
        {
            //scale
            ZoomScalingTransform.localScale = ((Vector3.one*Mathf.Lerp(ZoomScalingTransform.localScale.x, ZoomDesiredScale, Time.deltaTime * ZoomScalingLerp)));
        }

        /// <summary>
        /// Reshows only when the interface stack is empty after the pop and the element is neither
        /// showing nor shown. Popping one of several stacked screens therefore leaves it hidden.
        /// </summary>
        void OnPop(InterfaceScreen screen)
        {
            if(false == IsChangingAllowed) return;

            if (Interface.Instance.Stack.Count == 0 && ScaleElement.State != ShowableElementState.Showing &&
                ScaleElement.State != ShowableElementState.Shown)
            {
                ButtonColorTween.StartTween();
                ScaleElement.ShowTimed();
            }
        }
        /// <summary>
        /// Any pushed screen stops the button colour tween and hides the element, unless it is
        /// already hidden or hiding.
        /// </summary>
        void OnPush(InterfaceScreen screen)
        {
            if(false == IsChangingAllowed) return;

            if (ScaleElement.State != ShowableElementState.Hidden && ScaleElement.State != ShowableElementState.Hiding)
            {
                ButtonColorTween.StopTween();
                ScaleElement.HideTimed();
            }
        }

        /// <summary>
        /// Ignores a duplicate aspect. Otherwise it records the aspect, enables the callbacks,
        /// shows the marker when this is the first aspect, and switches the sprite to the new
        /// aspect.
        /// </summary>
        public void AddBreakdown(AspectType aspectType)
        {
            // A repeated aspect returns here, before IsChangingAllowed is restored or the sprite
            // is switched.
            if (AspectTypesInBackground.Contains(aspectType)) return;
            
            AspectTypesInBackground.Add(aspectType);
            if (false == _isInitialized)
            {
                // Subscribed only on the first add, so later adds never add a second menu or
                // zoom listener.
                Interface.Instance.OnPush.AddListener(OnPush);
                Interface.Instance.OnPop.AddListener(OnPop);
                WorldCamera.Instance.OnDesiredZoomChanged.AddListener(OnDesiredZoomChanged);
                _isInitialized = true;
                
                // Starting from zero scale lets Update grow the marker in rather than have it
                // appear at full size.
                ZoomScalingTransform.localScale = Vector3.zero;
            }

            // Re-enables the callbacks that RemoveBreakdown disabled.
            if (false == IsChangingAllowed) IsChangingAllowed = true;
            
            //on regionChange/addBreakdown
            if (AspectsInBreakdown == 1)
            {
                ButtonColorTween.StartTween();
                
                ScaleElement.ShowTimed();

                // The zoom event fires only when the zoom changes, so the first target scale is
                // computed here from the current zoom, using the same mapping as
                // OnDesiredZoomChanged.
                var inverseLerpZoomValue = 1- Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, WorldCamera.Instance.Zoom);
                ZoomDesiredScale = Mathf.Lerp(ZoomMinMaxScale.x, ZoomMinMaxScale.y, inverseLerpZoomValue);
            }
            
            SetAspectVisibility(aspectType, true);
        }

        /// <summary>
        /// Switches BreakdownImage to the sprite for the given aspect. An aspect with no case
        /// leaves the current sprite in place.
        /// </summary>
        private void SetAspectVisibility(AspectType aspectType, bool visible)
        {
            switch (aspectType)
            {
                case AspectType.Economy:
                    BreakdownImage.sprite = EconomyBreakdown;
                    break;
                case AspectType.Politics:
                    BreakdownImage.sprite = PoliticsBreakdown;
                    break;
                case AspectType.Military:
                    BreakdownImage.sprite = MilitaryBreakdown;
                    break;
                case AspectType.Science:
                    BreakdownImage.sprite = ScienceBreakdown;
                    break;
                case AspectType.Media:
                    BreakdownImage.sprite = MediaBreakdown;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removing any aspect, not only the last one, sets IsChangingAllowed to false, so push,
        /// pop and zoom events are ignored until the next AddBreakdown. Removing an aspect that is
        /// not present does nothing after the log call.
        /// </summary>
        public void RemoveBreakdown(AspectType aspectType)
        {
            Debug.LogError("Remove breakdown", gameObject);

            if (false == AspectTypesInBackground.Contains(aspectType)) return;

            AspectTypesInBackground.Remove(aspectType);
            //safety
            IsChangingAllowed = false;

            //on last remove
            if (AspectsInBreakdown == 0)
            {
                // On the last removal, the pulse stops and the element hides.
                ButtonColorTween.StopTween();
                
                ScaleElement.HideTimed();
                //setting scale here because camerazoom wouldnt be called if theres no change
                ZoomDesiredScale = 0;
            }
        }

        /// <summary>
        /// Waits ScaleElement.Duration seconds, then one more frame, then destroys the whole
        /// GameObject.
        /// </summary>
        IEnumerator DestroyTimed()
        {
            yield return new WaitForSeconds(ScaleElement.Duration);
            yield return null;

            Destroy(gameObject);
        }
    }
}
