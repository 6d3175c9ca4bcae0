/*
 * Shows a world-space marker for one region that hides while interface screens are pushed and
 * scales with camera zoom. Setup stores the region and subscribes to push/pop and zoom events
 * once. It then either snaps the marker hidden, when a screen is open, or animates it in, and sets
 * the target scale from the current zoom. RemoveDisplay blocks the callbacks, hides the marker,
 * targets scale zero and destroys the object after the hide duration. Update eases
 * ZoomScalingTransform toward the target every frame.
 */
using System.Collections;
using Advance.Unity;
using Advance.Unity.GoTweenExtension;
using Advance.Utilities.ShowableElement;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.WorldActivity
{
    public class RegionRebellionDisplay : MonoBehaviour
    {
        [HideInInspector]
        public Region MyRegion;

        //ui
        [Header("UI elements")]
        public ShowableElementScale ScaleElement;
        
        Transform scaleElementTransform;
        /// <summary>
        /// Lazily reads ScaleElement.transform; Setup uses it to zero the element's scale when a
        /// screen is open.
        /// </summary>
        Transform _scaleElementTransform { get { if (scaleElementTransform == null) 
                    scaleElementTransform = ScaleElement.transform; return scaleElementTransform; } }

        public GoTweenSimpleColorGraphic ButtonColorTween;

        //zoom scaling
        [Header("Position Indicator")]
        public Transform ZoomScalingTransform;
        
        public int AspectsInBreakdown = 0;

        private bool _isInitialized;
        public float ZoomScalingLerp = 5;
        
        /// <summary>
        /// Target uniform scale for Update; set by Setup and OnDesiredZoomChanged, and set to 0 by
        /// RemoveDisplay.
        /// </summary>
        float ZoomDesiredScale = 1;
        public Vector2 ZoomMinMaxScale = new Vector2(1,2);

        public float ZoomLimitToShowOperationUI = 1;

        public bool IsChangingAllowed = true;

        void Start()
        {
            scaleElementTransform = ScaleElement.transform;
        }

        /// <summary>
        /// Can be called more than once. Listeners are added only on the first call, but visibility
        /// and the target scale are recomputed on every call.
        /// </summary>
        public void Setup(Region region)
        {
            MyRegion = region;

            if (false == _isInitialized)
            {
                Interface.Instance.OnPush.AddListener(OnPush);
                Interface.Instance.OnPop.AddListener(OnPop);
                WorldCamera.Instance.OnDesiredZoomChanged.AddListener(OnDesiredZoomChanged);
                _isInitialized = true;
                
                // The marker starts at zero scale so Update grows it in.
                ZoomScalingTransform.localScale = Vector3.zero;
            }
            
            if (false == IsChangingAllowed) IsChangingAllowed = true;
            
            // With a screen open, this zeroes the element's scale and marks it Hidden without
            // animating. OnPop's state check can then show it once the stack empties.
            if (Interface.Instance.Stack.Count > 0)
            {
                _scaleElementTransform.localScale = Vector3.zero;
                ScaleElement.State = ShowableElementState.Hidden;
            }
            else
            {
                ButtonColorTween.StartTween();
                ScaleElement.ShowTimed();
            }

            // With a zoom range of 0–10 and a current zoom of 10, InverseLerp gives 1 and 1 − 1 =
            // 0, so the target is ZoomMinMaxScale.x. A zoom of 0 gives ZoomMinMaxScale.y.
            var inverseLerpZoomValue = 1- Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, WorldCamera.Instance.Zoom);
            ZoomDesiredScale = Mathf.Lerp(ZoomMinMaxScale.x, ZoomMinMaxScale.y, inverseLerpZoomValue);
        }

        /// <summary>
        /// Removes the three listeners Setup adds; Interface.Instance and WorldCamera.Instance must
        /// still exist at this point.
        /// </summary>
        void OnDestroy()
        {
            Interface.Instance.OnPush.RemoveListener(OnPush);
            Interface.Instance.OnPop.RemoveListener(OnPop);
            WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener(OnDesiredZoomChanged);
        }

        public void OnDesiredZoomChanged(float oldZoom, float newZoom)
        {
            if(false == IsChangingAllowed) return;

            var inverseLerpZoomValue = 1-Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, newZoom);
            ZoomDesiredScale = Mathf.Lerp(ZoomMinMaxScale.x, ZoomMinMaxScale.y, inverseLerpZoomValue);
        }

        /// <summary>
        /// Only the current x scale is read, keeping the transform uniform; the per-frame factor is
        /// Time.deltaTime × ZoomScalingLerp, clamped at 1.
        /// </summary>
        void Update()
        {
            //scale
            ZoomScalingTransform.localScale = ((Vector3.one*Mathf.Lerp(ZoomScalingTransform.localScale.x, ZoomDesiredScale, Time.deltaTime * ZoomScalingLerp)));
        }

        /// <summary>
        /// Shows only when no screen remains on the stack and the element is not already showing or
        /// shown.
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
        /// Hides on any push unless the element is already hidden or hiding.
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
        /// After this call, push, pop and zoom events are ignored, so nothing can reshow the marker
        /// or reset its target while the destroy coroutine waits.
        /// </summary>
        public void RemoveDisplay()
        {
            //safety for coroutine timing + stops zoomscaling lerp
            IsChangingAllowed = false;
            
            ButtonColorTween.StopTween();
            ScaleElement.HideTimed();
            ZoomDesiredScale = 0;

            // The coroutine is started by its name as a string, so renaming DestroyTimed breaks
            // this call without a compile error.
            StartCoroutine("DestroyTimed");
        }

        /// <summary>
        /// Waits the element's hide duration plus one frame before destroying the GameObject.
        /// </summary>
        IEnumerator DestroyTimed()
        {
            yield return new WaitForSeconds(ScaleElement.Duration);
            yield return null;

            Destroy(gameObject);
        }
    }
}
