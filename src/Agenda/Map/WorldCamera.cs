/*
 * Drives the world-map camera from mouse, keyboard and touch input, and turns clicks and taps into
 * popup, airplane or region selections. Input handlers and the public Move, SetZoom and Teleport
 * calls only set desiredPosition and desiredZoom. Update then eases the real Position and Zoom
 * toward those targets, and LateUpdate clamps the targets to the current window. Zoom is either
 * this object's z coordinate or the ZoomValue field, which WorldCameraEase reads. SwitchWindow
 * saves the current targets into the old CameraWindow, picks a new one and recenters through a
 * coroutine.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;
using System.Collections;
using Advance.Utilities;
using Agenda.Map.Windows;
using Agenda.Regions;
using Agenda.Views;
using Agenda.WorldActivity;
using Agenda.Timing;
using System.Collections.Generic;
using Agenda.Map.Props;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Agenda.Map
{
    public class WorldCamera : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last instance to wake wins.
        /// </summary>
        public static WorldCamera Instance;
        private Camera _myCamera;
        private Transform _myCameraTransform;
        private Transform _myTransform;
		
        /// <summary>
        /// Used only by Move(Region,...): when the flag is set the region's central point replaces
        /// the offset-based target, and the custom offset is also added by MoveToRegionCenter.
        /// </summary>
        [Header("Override Zoom Properties")]
        public bool ShouldZoomToRegionCenter = false;
        public Vector2 CustomMoveToRegionOffset = Vector2.zero;

		/// <summary>
		/// Click checks the flag and the extra raycasters: with the flag set, only regions whose
		/// Branch is true can be selected, and any hit on the listed raycasters blocks region
		/// selection.
		/// </summary>
		[Header("Region Click Properties")]
		public bool CanClickOnlyOnBranchedRegions = false;
		public List<GraphicRaycaster> RaycastersToCheck = new List<GraphicRaycaster>();
		
		[Header("Camera Properties")]
        public bool UseZoomAsPosition = false;
        public GameObject CameraEaseParent;
        public Transform CameraEaseTransform;
        public Transform BackgroundAndLinesTransform;
        public bool KeepPositionBetweenWindows = true;
        public bool KeepZoomBetweenWindows = true;

        /// <summary>
        /// Editor action that makes this object the camera itself: zoom becomes the z position,
        /// every behaviour here is enabled, the ease rig is hidden, and the background follows this
        /// transform.
        /// </summary>
        [ContextMenu("Setup Z Camera")]
        private void SetupZCamera()
        {
            UseZoomAsPosition = true;
            Behaviour[] behaviours = GetComponents<Behaviour>();
            for (int i = 0; i < behaviours.Length; i++)
            {
                behaviours[i].enabled = true;
            }
            CameraEaseParent.SetActive(false);
            gameObject.tag = "MainCamera";
            BackgroundAndLinesTransform.SetParent(transform, true);
        }

        /// <summary>
        /// Editor action for the opposite setup: every other behaviour on this object is disabled,
        /// the ease rig drives the view from ZoomValue, and the background is reparented under the
        /// ease camera.
        /// </summary>
        [ContextMenu("Setup Ease Camera")]
        private void SetupEaseCamera()
        {
            UseZoomAsPosition = false;
            Behaviour[] behaviours = GetComponents<Behaviour>();
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i] != this)
                {
                    behaviours[i].enabled = false;
                }
            }
            CameraEaseParent.SetActive(true);
            gameObject.tag = "Untagged";
            BackgroundAndLinesTransform.SetParent(CameraEaseTransform, true);
        }

        /// <summary>
        /// Reads and writes either the transform's z or ZoomValue, depending on UseZoomAsPosition,
        /// so callers never need to know which camera setup is active.
        /// </summary>
        public float Zoom
        {
            get
            {
                if (UseZoomAsPosition)
                {
                    return _myTransform.position.z;
                }
                else
                {
                    return ZoomValue;
                }
            }
            set
            {
                if (UseZoomAsPosition)
                {
                    _myTransform.position = new Vector3(_myTransform.position.x, _myTransform.position.y, value);
                }
                else
                {
                    ZoomValue = value;
                }
            }
        }

        [Header("Keyboard Move")]
        public float KeyboardMoveFactor = 1;

        [Header("Zoom Properties")]
        [SerializeField] private float _desiredZoom;
        public float MouseWheelZoomFactor = 100;
        public float KeyboardZoomFactor = 1;
        public float TouchZoomFactor;
        public float ZoomSmoothing;
        public float ZoomValue;
        /// <summary>
        /// The setter ignores changes no larger than float.Epsilon and reports the old and new
        /// values, so listeners fire only when the target really moves.
        /// </summary>
        private float desiredZoom
        {
            get { return _desiredZoom; }
            set
            {
                float oldZoom = _desiredZoom;
                if (Mathf.Abs(oldZoom - value) > float.Epsilon)
                {
                    _desiredZoom = value;
                    OnDesiredZoomChanged.Invoke(oldZoom, _desiredZoom);
                }
            }
        }

        public SafeEvent<float, float> OnDesiredZoomChanged = new SafeEvent<float, float>();

        [Header("Position Properties")]
        public float PositionSmoothing;
        public float TouchPanScale;
        /// <summary>
        /// Target that Update eases Position toward; LateUpdate clamps it each frame while limits
        /// are on.
        /// </summary>
        public Vector2 desiredPosition;
        public Vector2 Position
        {
            get { return new Vector2(_myTransform.position.x, _myTransform.position.y); }
            set { _myTransform.position = new Vector3(value.x, value.y, _myTransform.position.z); }
        }

        public SafeEvent OnMove = new SafeEvent();

        [Header("Mouse Properties")]
        public Vector2 MousePosition;
        private Vector2 lastMousePosition;
        public Vector3 MouseWorldPosition;
        private Vector2 lastDragPosition;

        [Header("Region Select Properties")]
        public Vector2 RegionSelectScreenOffset;
        public float RegionSelectZoomOffset;

        [Header("Windows")]
        public List<CameraWindow> Windows = new List<CameraWindow>();
        [HideInInspector]
        public CameraWindow CurrentWindow;

        [Header("Info")]
        public Rect WorldRect;

        public SafeEvent<CameraWindowType> OnWindowChange = new SafeEvent<CameraWindowType>();

        [Header("Airplane click radius")]
        public bool CanExplodeAirplanes;
        public float AirplaneClickRadius = 0.5f;

        [Header("Uncanvased prefabs")]
        public GraphicRaycaster uncanvasedPrefabsRaycaster;

        /// <summary>
        /// Airplanes that a click can hit, kept through AddAirplane and RemoveAirplane.
        /// </summary>
        private List<Transform> _activeAirplanes = new List<Transform>();

        public bool ControlEnabled = false;
        public bool PopupClickOverrideEnabled = false;
        /// <summary>
        /// Cleared by CenterToCurrentWindow while it recenters, so LateUpdate does not clamp the
        /// targets during the transition.
        /// </summary>
        public bool LimitsEnabled = true;

		/// <summary>
		/// Multiplies how far the screen's aspect ratio is from 16:9 to shift the target sideways
		/// in Move(Region,...).
		/// </summary>
		public float AspectRatioBasedOffset = 2.0f;
		
        private GraphicRaycaster worldActivityRaycaster;
        private GraphicRaycaster interfaceRaycaster;
        private GraphicRaycaster blockRaycaster;
        private GraphicRaycaster tutorialRaycaster;

        private TKPinchRecognizer pinchRecognizer;
        private TKPanRecognizer panRecongnizer;
        private TKTapRecognizer tapRecognizer;
		
        /// <summary>
        /// Awake needs at least one entry in Windows, since the first becomes the current window.
        /// _myCamera is whatever Camera.main returns, which depends on which object the setup
        /// actions have tagged.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            _myTransform = transform;

            _myCamera = Camera.main;
            _myCameraTransform = _myCamera.transform;

            CurrentWindow = Windows[0];

            // With this off, a touch is not also reported as a mouse press, so a tap reaches Click
            // only once, through the tap recognizer.
            Input.simulateMouseWithTouches = false;

            pinchRecognizer = new TKPinchRecognizer();
            pinchRecognizer.gestureRecognizedEvent += (p) =>
            {
                if (ControlEnabled)
                {
                    // Pinch scales the zoom target by the pinch delta and frame time, then clamps
                    // it to the current window's zoom range.
                    desiredZoom += TouchZoomFactor * Time.deltaTime * p.deltaScale;
                    desiredZoom = ClampZoom(desiredZoom);
                }
            };
            TouchKit.addGestureRecognizer(pinchRecognizer);

            panRecongnizer = new TKPanRecognizer(0.0f);
            panRecongnizer.maximumNumberOfTouches = 1;
            panRecongnizer.gestureRecognizedEvent += (p) =>
            {
                if (ControlEnabled && Input.touchCount == 1)
                {
                    // Maps the current zoom to 0..1 within the window's zoom range and uses that
                    // to pick a pan scale. For example, with a range of -20..-5 and a zoom of
                    // -12.5, zoomValue is 0.5 and the scale is the midpoint of
                    // PanScaleByZoomRange.
                    float zoomValue = Mathf.InverseLerp(CurrentWindow.ZoomRange.Min, CurrentWindow.ZoomRange.Max, Zoom);
                    float worldScale = Mathf.Lerp(CurrentWindow.PanScaleByZoomRange.Min, CurrentWindow.PanScaleByZoomRange.Max, zoomValue);
                    // The finger's translation is subtracted, so the map follows the finger
                    // instead of moving against it.
                    Move(Position - p.deltaTranslation * Time.deltaTime * TouchPanScale * worldScale);
                }
            };
            TouchKit.addGestureRecognizer(panRecongnizer);

            tapRecognizer = new TKTapRecognizer();
            tapRecognizer.numberOfTapsRequired = 1;
            tapRecognizer.numberOfTouchesRequired = 1;
            tapRecognizer.gestureRecognizedEvent += (p) =>
            {
                if (ControlEnabled || PopupClickOverrideEnabled)
                {
                    // The tap's ray meets the z = 0 plane, as the mouse's does in Update.
                    Ray tapRay = _myCamera.ScreenPointToRay(p.touchLocation());
                    Vector3 worldPos = _myCameraTransform.position + tapRay.direction * (-_myCameraTransform.position.z / tapRay.direction.z);
                    Click(p.touchLocation(), worldPos);
                }
            };
            TouchKit.addGestureRecognizer(tapRecognizer);
        }

        /// <summary>
        /// Seeding the target from the current zoom keeps Update from easing toward a stale
        /// serialized value on the first frame. The raycasters are looked up here, so those
        /// singletons must exist by Start.
        /// </summary>
        private void Start()
        {
            desiredZoom = Zoom;

            worldActivityRaycaster = WorldActivityDisplayManager.Instance.GetComponent<GraphicRaycaster>();
            interfaceRaycaster = Interface.Instance.GetComponent<GraphicRaycaster>();
            tutorialRaycaster = null;
            if (Agenda.Views.Tutorial.Tutorial.Instance != null)
            {
                tutorialRaycaster = Agenda.Views.Tutorial.Tutorial.Instance.GetComponent<GraphicRaycaster>();
            }
        }
		
        private void Update()
        {
            lastMousePosition = MousePosition;

            MousePosition = Input.mousePosition;
            Ray mouseRay = _myCamera.ScreenPointToRay(new Vector3(MousePosition.x, MousePosition.y, 0));
            Debug.DrawLine(mouseRay.origin, mouseRay.origin + mouseRay.direction * 50, Color.red);

            // Solves the mouse ray for z = 0. With the camera at z = -10 and a ray direction z of
            // 0.5, t is 20, so the hit lies 20 direction-lengths along the ray.
            float t = -_myCameraTransform.position.z / mouseRay.direction.z;
            MouseWorldPosition = _myCameraTransform.position + mouseRay.direction * t;
            Debug.DrawLine(mouseRay.origin + Vector3.up * 0.1f, MouseWorldPosition + Vector3.up * 0.1f, Color.green);

            if (ControlEnabled || PopupClickOverrideEnabled)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click(MousePosition, MouseWorldPosition);
                }
            }

            if (ControlEnabled)
            {
                if (Input.GetMouseButtonDown(1))
                {
                    // The world point under the cursor at right-press becomes the grab point for
                    // this drag.
                    lastDragPosition = MouseWorldPosition;
                }

                if (Input.GetMouseButton(1))
                {
                    if (MousePosition.x != lastMousePosition.x || MousePosition.y != lastMousePosition.y)
                    {
                        // The grab point minus the current world point under the cursor is how far
                        // the view must shift to bring the grab point back under the cursor.
                        Vector2 delta = lastDragPosition - (Vector2)MouseWorldPosition;
                        Move(Position + delta);
                    }
                }

                if (Input.mouseScrollDelta.y != 0)
                {
                    desiredZoom += MouseWheelZoomFactor * Time.deltaTime * Input.mouseScrollDelta.y;
                    desiredZoom = ClampZoom(desiredZoom);
                }

                // Left or A wins over Right or D when both are held; the same holds for Down over
                // Up.
                float kx = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) ? -1 : Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) ? 1 : 0;
                float ky = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) ? -1 : Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) ? 1 : 0;
                if (kx != 0 || ky != 0)
                {
                    // Normalizing keeps diagonal movement at the same speed as straight movement.
                    Move(Position + new Vector2(kx, ky).normalized * Time.deltaTime * KeyboardMoveFactor);
                }

                if (Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.Equals) || Input.GetKey(KeyCode.KeypadPlus))
                {
                    desiredZoom += KeyboardZoomFactor * Time.deltaTime;
                    desiredZoom = ClampZoom(desiredZoom);
                }

                if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
                {
                    desiredZoom += -KeyboardZoomFactor * Time.deltaTime;
                    desiredZoom = ClampZoom(desiredZoom);
                }
            }

            // Position and Zoom approach their targets by a fraction of the remaining gap each
            // frame, scaled by smoothing times deltaTime. Movement stops once the squared distance
            // or the zoom gap falls within the shared threshold.
            if (Mathf.Abs((Position - desiredPosition).sqrMagnitude) > AgendaConstants.FloatComparisonThreshold)
            {
                Position = Vector2.Lerp(Position, desiredPosition, PositionSmoothing * Time.deltaTime);
            }

            if (Mathf.Abs(Zoom - desiredZoom) > AgendaConstants.FloatComparisonThreshold)
            {
                Zoom = Mathf.Lerp(Zoom, desiredZoom, ZoomSmoothing * Time.deltaTime);
            }
        }

        /// <summary>
        /// Runs after Update's input has set new targets, so the bounds and zoom range apply to
        /// this frame's values.
        /// </summary>
        private void LateUpdate()
        {
            if (LimitsEnabled)
            {
                desiredPosition = ClampPosition(desiredPosition);
            }
            if (LimitsEnabled)
            {
                desiredZoom = ClampZoom(desiredZoom);
            }
        }

        private void OnDrawGizmos()
        {
            for (int i = 0; i < Windows.Count; i++)
            {
                CameraWindow window = Windows[i];
                Gizmos.color = Color.white;
                Gizmos.DrawWireCube(window.WorldBounds.center, window.WorldBounds.size);

                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(window.WorldStartingPosition, 0.5f);
            }
        }

        public void AddAirplane(Transform airplane)
        {
            if (!_activeAirplanes.Contains(airplane))
            {
                _activeAirplanes.Add(airplane);
            }
            else
            {
                Debug.Log("Airplane already exists in list.", gameObject);
            }
        }

        public void RemoveAirplane(Transform airplane)
        {
            if (_activeAirplanes.Contains(airplane))
            {
                _activeAirplanes.Remove(airplane);
            }
            else
            {
                Debug.LogWarning("No airplane to remove!", gameObject);
            }
        }

        /// <summary>
        /// Resolves a click in priority order. All UI raycasters add their hits to one list. A hit
        /// on a resource popup resolves it and ends the click. Otherwise a hit airplane consumes
        /// the click. A region is selected only when no raycaster hit anything and the event system
        /// reports no pointer over UI.
        /// </summary>
        private void Click(Vector3 screenPosition, Vector3 worldPosition)
        {
            if (blockRaycaster == null)
            {
                // Looked up lazily on the first click, so ScreenBlock needs to exist only by then.
                blockRaycaster = ScreenBlock.Instance.GetComponent<GraphicRaycaster>();
            }

            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = screenPosition;
            List<RaycastResult> results = new List<RaycastResult>();

            worldActivityRaycaster.Raycast(ped, results);
            interfaceRaycaster.Raycast(ped, results);
            blockRaycaster.Raycast(ped, results);
            uncanvasedPrefabsRaycaster.Raycast(ped, results);
            if (tutorialRaycaster != null)
            {
                tutorialRaycaster.Raycast(ped, results);
            }

            for (int i = 0; i < RaycastersToCheck.Count; i++)
            {
                RaycastersToCheck[i].Raycast(ped, results);
            }

            if (ControlEnabled || PopupClickOverrideEnabled)
            {
                for (int i = 0; i < results.Count; i++)
                {
                    ResourcePopupItem rpi = results[i].gameObject.GetComponentInParent<ResourcePopupItem>();
                    if (rpi != null)
                    {
                        rpi.Resolve();
                        return;
                    }
                }
            }

            if (CanExplodeAirplanes && IsOverAirplane(screenPosition))
            {
                return;
            }
            if (ControlEnabled && !EventSystem.current.IsPointerOverGameObject() && results.Count == 0)
            {
                // worldPosition is the point on the z = 0 plane; hidden regions, and with the flag
                // set non-branch regions, are ignored.
                Region r = WorldMap.Instance.GetRegionAtWorldPosition(worldPosition);
                if (r != null)
                {
                    if (r.Visible)
                    {
						if (!CanClickOnlyOnBranchedRegions || r.Branch)
						{
							WorldMap.Instance.SelectedRegion = r;
							Interface.Instance.RegionView();
							Move(r, RegionSelectScreenOffset, RegionSelectZoomOffset);
						}
                    }
                }
            }
        }

        /// <summary>
        /// Projects the screen point onto z = 0 and explodes the first listed airplane within
        /// AirplaneClickRadius in x and y. Nothing happens while time is paused, and the click then
        /// falls through to region selection.
        /// </summary>
        private bool IsOverAirplane(Vector2 screenPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPosition);
            Debug.DrawRay(ray.origin, ray.direction, Color.gray);
            Vector2 worldPosition = ray.origin - ray.direction * ray.origin.z / ray.direction.z;

            for (int i = 0; i < _activeAirplanes.Count; i++)
            {
                float distance = Vector2.Distance(_activeAirplanes[i].position, worldPosition);
                if (distance <= AirplaneClickRadius && TimeManager.Instance.TimeScale != TimeScale.Paused)
                {
                    _activeAirplanes[i].gameObject.GetComponent<Airplane>().ExplodeResources();
                    return true;
                }
            }

            return false;
        }

        private Rect GetWorldRect()
        {
            Vector2 min = _myCamera.ScreenToWorldPoint(new Vector3(0, 0, -_myTransform.position.z));
            Vector2 max = _myCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, -_myTransform.position.z));
            float width = max.x - min.x;
            float height = max.y - min.y;
            return new Rect(_myTransform.position.x - width / 2.0f, _myTransform.position.y - height / 2.0f, width, height);
        }
        /// <summary>
        /// Size of the area seen at distance zoom, treating fieldOfView as the horizontal angle and
        /// fieldOfView divided by aspect as the vertical one. With fov 60, zoom 10 and aspect 16/9:
        /// width = 20*tan(30°) ≈ 11.55, and the vertical angle is 33.75°, so height ≈
        /// 20*tan(16.875°) ≈ 6.07.
        /// </summary>
        private Rect GetWorldRectAt(Vector2 position, float zoom)
        {
            float width = 2.0f * zoom * Mathf.Tan(_myCamera.fieldOfView / 2 * Mathf.Deg2Rad);
            float fov2 = _myCamera.fieldOfView / _myCamera.aspect;
            float height = 2.0f * zoom * Mathf.Tan(fov2 / 2 * Mathf.Deg2Rad);
            return new Rect(position.x - width / 2.0f, position.y - height / 2.0f, width, height);
        }
        /// <summary>
        /// Inverts the width and height formulas of GetWorldRectAt and takes the larger distance,
        /// so both dimensions of the bounds fit in view.
        /// </summary>
        private float GetZoomToFit(Bounds bounds)
        {
            float horizontalSize = bounds.size.x;
            float horizontalFit = horizontalSize / (2.0f * Mathf.Tan(_myCamera.fieldOfView * Mathf.Deg2Rad / 2));
            float verticalSize = bounds.size.y;
            float fov2 = _myCamera.fieldOfView / _myCamera.aspect;
            float verticalFit = verticalSize / (2.0f * Mathf.Tan(fov2 * Mathf.Deg2Rad / 2));
            return Mathf.Max(horizontalFit, verticalFit);
        }

		/// <summary>
		/// Sets both the real and target positions, so the view jumps with no easing and no
		/// clamping.
		/// </summary>
		public void Teleport(Vector2 position)
		{
			Position = desiredPosition = position;
		}
		
		public void Move(Region region, Vector2 screenOffset, float zoomOffset)
		{
			// The shift grows as the screen moves away from 16:9. At 16:10, sr is 1.6, dsr is
			// about -0.178, and with the default factor of 2 the target moves about 0.356 left.
			float sr = (float)Screen.width / Screen.height;
			float dsr = sr - 1.7777778f;

			Vector2 ardOffset = AspectRatioBasedOffset * dsr * Vector2.right;
			
            desiredPosition = ardOffset + CustomMoveToRegionOffset + region.WorldMapOverrideOffset;

            if (ShouldZoomToRegionCenter)
            {
                desiredPosition = region.RegionCentralPoint.position;
            }

            // Zoom comes from the region's override value, clamped to the current window's range.
            desiredZoom = region.WorldMapOverrideZoom;
            desiredZoom = ClampZoom(desiredZoom);

            OnMove.Invoke();
        }
        public void MoveToRegion(Region region)
        {
            Move(region, RegionSelectScreenOffset, RegionSelectZoomOffset);
        }
        public void MoveToRegionCenter(Region region1, Region region2)
        {
            // Targets the midpoint of the two spawn points. Zoom is negated because zoom values
            // are negative z distances, and it fits only region1's mesh bounds.
            desiredPosition = (Vector2)((region1.OperationSpawnPointPosition + region2.OperationSpawnPointPosition) * 0.5f) + CustomMoveToRegionOffset;
            desiredZoom = -GetZoomToFit(region1.MyMeshFilter.sharedMesh.bounds);
            desiredZoom += RegionSelectZoomOffset;
            desiredZoom = ClampZoom(desiredZoom);

            OnMove.Invoke();
        }
        public void Move(Vector2 position)
        {
            desiredPosition = ClampPosition(position);

            OnMove.Invoke();
        }
        /// <summary>
        /// screenOffset is a fraction of the view at the target position and zoom. For example, an
        /// x of 0.25 with a view 12 units wide shifts the target 3 units right before clamping.
        /// </summary>
        public void OffsetScreen(Vector2 screenOffset)
        {
            Rect viewRect = GetWorldRectAt(desiredPosition, -desiredZoom);
            Vector2 offset = Vector2.zero;
            offset.x = viewRect.width * screenOffset.x;
            offset.y = viewRect.height * screenOffset.y;
            desiredPosition += offset;
            desiredPosition = ClampPosition(desiredPosition);
        }
        public void SetZoom(float zoom)
        {
            desiredZoom = zoom;
            desiredZoom = ClampZoom(desiredZoom);
        }
        /// <summary>
        /// Shifts the position so the view at the current target zoom lies within the window's
        /// WorldBounds. For example, if bounds reach x = 10 and the view reaches x = 12, x moves by
        /// -2. The original position is returned when both view corners are already inside.
        /// </summary>
        private Vector2 ClampPosition(Vector2 position)
        {
            Vector2 clampPosition = position;
            Rect viewRect = GetWorldRectAt(position, -desiredZoom);
            if (viewRect.max.x > CurrentWindow.WorldBounds.max.x)
            {
                clampPosition.x += CurrentWindow.WorldBounds.max.x - viewRect.max.x;
            }
            if (viewRect.min.x < CurrentWindow.WorldBounds.min.x)
            {
                clampPosition.x += CurrentWindow.WorldBounds.min.x - viewRect.min.x;
            }
            if (viewRect.max.y > CurrentWindow.WorldBounds.max.y)
            {
                clampPosition.y += CurrentWindow.WorldBounds.max.y - viewRect.max.y;
            }
            if (viewRect.min.y < CurrentWindow.WorldBounds.min.y)
            {
                clampPosition.y += CurrentWindow.WorldBounds.min.y - viewRect.min.y;
            }

            if (!(CurrentWindow.WorldBounds.Contains(viewRect.max) && CurrentWindow.WorldBounds.Contains(viewRect.min)))
            {
                return clampPosition;
            }

            return position;
        }
        private float ClampZoom(float zoom)
        {
            return Mathf.Clamp(zoom, CurrentWindow.ZoomRange.Min, CurrentWindow.ZoomRange.Max);
        }
		
		/// <summary>
		/// Recentering coroutine: it blocks input and clamping, sets the window's starting zoom and
		/// position, and waits until Position is within about 0.32 units of the target (squared
		/// distance 0.1). Control comes back only if no region view screen is on top of the
		/// interface stack.
		/// </summary>
		private IEnumerator CenterToCurrentWindow()
		{
            ControlEnabled = false;
            LimitsEnabled = false;
            SetZoom(CurrentWindow.StartingZoom);
            Move(CurrentWindow.WorldStartingPosition);
            while ((Position - desiredPosition).sqrMagnitude > 0.1f)
            {
                yield return new WaitForEndOfFrame();
            }
            if (Interface.Instance.Stack.Count <= 0 || !(Interface.Instance.Stack.Peek() is Agenda.Views.RegionView.RegionViewScreen))
            {
                ControlEnabled = true;
            }
			LimitsEnabled = true;
		}

        /// <summary>
        /// Does nothing if the requested type is already current. The outgoing window stores the
        /// current targets first, so returning to it restores that view. If no window matches, the
        /// current one is kept and recentered. Listeners are notified at once, before the
        /// recentering finishes.
        /// </summary>
        public void SwitchWindow(CameraWindowType windowType)
        {
            if (CurrentWindow.Type == windowType)
            {
                return;
            }

            if (KeepZoomBetweenWindows)
            {
                CurrentWindow.StartingZoom = _desiredZoom;
            }

            if (KeepPositionBetweenWindows)
            {
                CurrentWindow.WorldStartingPosition = desiredPosition;
            }

            for (int i = 0; i < Windows.Count; i++)
            {
                if (Windows[i].Type == windowType)
                {
                    CurrentWindow = Windows[i];
                    break;
                }
            }

            StartCoroutine(CenterToCurrentWindow());

            OnWindowChange.Invoke(windowType);
        }
    }
}
