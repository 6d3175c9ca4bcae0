// Stand-in for the Unity engine's Canvas, RenderMode, CanvasGroup and UnityEngine.UI.CanvasScaler.
// A root screen-space canvas keeps its RectTransform on the screen: size = screen / scaleFactor, pivot in the
// middle; overlay: at the screen centre with scale scaleFactor (so world position = screen pixels);
// ScreenSpaceCamera: planeDistance in front of its camera, filling the view. Nothing is drawn.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [field: SerializeField] public RenderMode renderMode { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
        [field: SerializeField] public bool overrideSorting { get; set; }
        [field: SerializeField] public bool pixelPerfect { get; set; }
        [field: SerializeField] public float planeDistance { get; set; } = 100f;
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); p != null; p = c.ParentCanvas())
                {
                    c = p;
                }
                return c;
            }
        }

        private Canvas ParentCanvas()
        {
            return transform.parent == null ? null : Nearest(transform.parent);
        }

        /// <summary>Stand-in: the first Canvas on this transform or above it.</summary>
        internal static Canvas Nearest(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        internal bool IsOverlay { get { return renderMode == RenderMode.ScreenSpaceOverlay || (renderMode == RenderMode.ScreenSpaceCamera && worldCamera == null); } }
        internal Camera EventCamera { get { return worldCamera != null ? worldCamera : Camera.main; } }
        internal int EffectiveSortingOrder { get { return overrideSorting || isRootCanvas ? sortingOrder : rootCanvas.sortingOrder; } }

        private void Awake() { Fit(); }
        private void OnEnable() { Fit(); }

        /// <summary>Stand-in: places a root screen-space canvas on the screen (called whenever its geometry is asked).</summary>
        internal void Fit()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas)
            {
                return;
            }
            UI.CanvasScaler scaler = GetComponent<UI.CanvasScaler>();
            if (scaler != null && scaler.enabled)
            {
                scaleFactor = scaler.ComputeScaleFactor();
            }
            float unit = 1f;
            Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            Quaternion rot = Quaternion.identity;
            if (!IsOverlay)
            {
                Transform ct = worldCamera.transform;
                pos = ct.position + ct.forward * planeDistance;
                rot = ct.rotation;
                unit = 2f * (worldCamera.orthographic ? worldCamera.orthographicSize : planeDistance * Mathf.Tan(worldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad)) / Screen.height;
            }
            Vector2 size = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
            Vector3 scale = Vector3.one * (unit * scaleFactor);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.localScale != scale) rt.localScale = scale;
            if (rt.rotation != rot) rt.rotation = rot;
            if (rt.position != pos) rt.position = pos;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
        [field: SerializeField] public bool ignoreParentGroups { get; set; }

        /// <summary>Stand-in: true when every enabled group on t and above (up to one that ignores its parents) passes the test.</summary>
        internal static bool Allows(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled)
                    {
                        if (!test(g)) return false;
                        stop |= g.ignoreParentGroups;
                    }
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>Stand-in: the product of the alphas of the enabled groups on t and above.</summary>
        internal static float Alpha(Transform t)
        {
            float a = 1f;
            Allows(t, g => { a *= g.alpha; return true; });
            return a;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [field: SerializeField] public ScaleMode uiScaleMode { get; set; }
        [field: SerializeField] public float scaleFactor { get; set; } = 1f;
        [field: SerializeField] public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        [field: SerializeField] public ScreenMatchMode screenMatchMode { get; set; }
        [field: SerializeField] public float matchWidthOrHeight { get; set; }
        [field: SerializeField] public float referencePixelsPerUnit { get; set; } = 100f;

        /// <summary>The canvas scale factor this scaler sets (physical size is treated as constant pixel size).</summary>
        internal float ComputeScaleFactor()
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize)
            {
                return scaleFactor;
            }
            float sx = Screen.width / referenceResolution.x, sy = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(sx, sy);
                case ScreenMatchMode.Shrink: return Mathf.Max(sx, sy);
                default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(sx, 2f), Mathf.Log(sy, 2f), matchWidthOrHeight));
            }
        }
    }
}
