/*
 * Drives one operation's marker on the world map: a circular timer and tinted icon for progress,
 * an indicator whose size follows camera zoom, and the steps taken when the operation finishes.
 * Setup wires the marker to the operation and the camera, and from then on the operation's events
 * push progress in and decide when the marker hides and destroys itself. A player-run operation's
 * marker becomes clickable and pulses when execution ends, then leaves once the operation is
 * resolved. An autoresolving operation's marker leaves as soon as execution ends. On destruction
 * the marker unhooks the zoom listener and raises OnDestroying.
 */
using Advance.Unity.GoTweenExtension;
using Advance.Unity.UI.Theme;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Aspects;
using Agenda.Operations;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;
using WorldCamera = Agenda.Map.WorldCamera;

namespace Agenda.WorldActivity
{
    public class WorldMapOperationDisplay : MonoBehaviour
    {
        [Header("UI elements")]
        public ShowableElementScale ScaleElement;

        [Header("Operation Indicator")]
        public Transform IndicatorSprite;

        [HideInInspector]
        public Operation Operation;

        [Header("New Operation Indicator")]
        public Button NewOperationResolveButton;
        public Image OperationIconImage;
        public Image FillImage;

        [Header("Highlight")]
        public GoTweenSimpleColorGraphic TweenGraphic;

        /// <summary>
        /// x is the smallest and y the largest indicator scale the zoom mapping can produce.
        /// </summary>
        public Vector2 MinMaxIndicatorSize = new Vector2(1f, 2f);
        public float DesiredIndicatorSize = 1.25f;
        /// <summary>
        /// Multiplied by Time.deltaTime to give the per-frame lerp fraction used in Update.
        /// </summary>
        public float IndicatorSizeLerpFactor = 5f;
        public float ZoomLimitToShowOperationUI = 1f;
        public SafeEvent<WorldMapOperationDisplay> OnDestroying = new SafeEvent<WorldMapOperationDisplay>();

        /// <summary>
        /// Alpha range for the highlight pulse; the RGB comes from the fill image's tint when
        /// execution ends.
        /// </summary>
        public Vector2 TweenGraphicStartEndAlpha = new Vector2(0f, 0.5f);

        private void OnDestroy()
        {
            // Removes the camera listener added in Setup so the camera no longer calls into this
            // destroyed component.
            WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener(OnDesiredZoomChanged);
            OnDestroying.Invoke(this);
        }

        #region Zoom level
        // Scale the indicators according to zoom
        public void OnDesiredZoomChanged(float oldZoom, float newZoom)
        {
            // Maps zoom to an inverted, clamped 0..1 value. With a range of 10 to 30 and a new
            // zoom of 15, InverseLerp gives 0.25, so zoomLevel is 0.75 and the default (1, 2)
            // target is 1.75. Only the target changes here; Update eases the scale toward it.
            float zoomLevel = 1f - Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, newZoom);
            DesiredIndicatorSize = Mathf.Lerp(MinMaxIndicatorSize.x, MinMaxIndicatorSize.y, zoomLevel);
        }

        #endregion

        public void OnOperationCurrentStateDurationChanged(Operation operation)
        {
            // Progress as a fraction: for example, 3 of 4 gives a fill of 0.75.
            FillImage.fillAmount = operation.CurrentDuration / (float)operation.TotalDuration;
        }

        #region Push/Pop logic
        private void OnPop(InterfaceScreen screen)
        {
            // Reshow hidden
            if (Interface.Instance.Stack.Count == 0 && ScaleElement.State != ShowableElementState.Showing && ScaleElement.State != ShowableElementState.Shown)
            {
                ScaleElement.ShowTimed();
            }
        }

        private void OnPush(InterfaceScreen screen)
        {
            // Hide if already showing
            if (ScaleElement.State != ShowableElementState.Hidden && ScaleElement.State != ShowableElementState.Hiding)
            {
                ScaleElement.HideTimed();
            }
        }
        #endregion

        private void SetupGraphics(Operation operation)
        {
            // Setup the circle timer of the indicator
            FillImage.fillAmount = operation.CurrentDuration / (float)operation.TotalDuration;

            // Setup the icon sprite to use
            OperationIconImage.sprite = operation.IconBackground;
            FillImage.sprite = operation.IconHighlight;

            // Color
            Color iconColor = Color.white;
            // Only the first category sets the tint, so the list must hold at least one entry; any
            // other aspect value keeps white.
            switch (operation.Categories[0])
            {
                case AspectType.Economy:
                    iconColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectEconomy);
                    break;

                case AspectType.Politics:
                    iconColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectPolitics);
                    break;

                case AspectType.Military:
                    iconColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectMilitary);
                    break;

                case AspectType.Science:
                    iconColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectScience);
                    break;
                case AspectType.Media:
                    iconColor = UIThemeManager.Instance.GetColor(UIColorElementType.AspectMedia);
                    break;
                default:
                    break;
            }

            // Keeps the fill image's existing alpha so only the hue follows the aspect colour.
            float iconAlpha = FillImage.color.a;

            FillImage.color = new Color(iconColor.r, iconColor.g, iconColor.b, iconAlpha);
        }

        public void Setup(Operation operation)
        {
            Operation = operation;

            // Stays disabled until execution ends, and only the player-run branch enables it.
            NewOperationResolveButton.interactable = false;

            SetupGraphics(operation);

            // Setup listener to update the circle timer
            WorldCamera.Instance.OnDesiredZoomChanged.AddListener(OnDesiredZoomChanged);

            operation.OnCurrentStateDurationChanged.AddListener(OnOperationCurrentStateDurationChanged);

            if (!operation.IsAutoresolving)
            {
                // Resets the indicator rotation, enables the resolve button and pulses the
                // highlight between the two configured alphas of the current fill tint.
                operation.OnExecutionEnd.AddListener((t) =>
                {
                    IndicatorSprite.localRotation = Quaternion.identity;
                    NewOperationResolveButton.interactable = true;

                    Color colorFrom = FillImage.color;
                    colorFrom.a = TweenGraphicStartEndAlpha.x;
                    TweenGraphic.ColorData.From = colorFrom;

                    Color colorTo = FillImage.color;
                    colorTo.a = TweenGraphicStartEndAlpha.y;
                    TweenGraphic.ColorData.To = colorTo;

                    TweenGraphic.StartTween();
                });

                NewOperationResolveButton.onClick.AddListener(() =>
                {
                    Interface.Instance.OperationCompletedBox(operation);
                });

                // The marker stays on the map after execution until resolving finishes, then fades
                // out.
                operation.OnResolveEnd.AddListener((o, b) =>
                {
                    HideAndDestroy();
                });
            }
            else
            {
                operation.OnExecutionEnd.AddListener((t) =>
                {
                    HideAndDestroy();
                });
            }

            // Same mapping as OnDesiredZoomChanged, but taken from the current zoom and applied to
            // the scale at once, so the marker does not ease in from the prefab's size.
            float zoomLevel = 1f - Mathf.InverseLerp(WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, WorldCamera.Instance.Zoom);
            DesiredIndicatorSize = Mathf.Lerp(MinMaxIndicatorSize.x, MinMaxIndicatorSize.y, zoomLevel);
            IndicatorSprite.localScale = Vector3.one * DesiredIndicatorSize;
        }

        void Update()
        {
            // Update the indicator size
            if (Mathf.Abs(Mathf.Abs(IndicatorSprite.localScale.z - DesiredIndicatorSize)) > 0.001f)
            {
                IndicatorSprite.localScale = Vector3.one * Mathf.Lerp(IndicatorSprite.localScale.z, DesiredIndicatorSize, Time.deltaTime * IndicatorSizeLerpFactor);
            }
        }

        private void HideAndDestroy()
        {
            // The listener is added before HideTimed so the object is destroyed only after the
            // hide animation ends.
            ScaleElement.OnHide.AddListener((t2) =>
            {
                Destroy(gameObject);
            });
            ScaleElement.HideTimed();
        }
    }
}
