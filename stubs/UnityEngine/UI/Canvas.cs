// Stand-in for the Unity engine's Canvas, RenderMode and CanvasGroup.
// A root overlay canvas keeps its RectTransform on the screen: screen-sized, pivot in the middle, at the screen
// centre with scale 1 (so world position = screen pixels). Nothing is drawn.

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [field: SerializeField] public RenderMode renderMode { get; set; }
        [field: SerializeField] public Camera worldCamera { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }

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

        internal bool IsOverlay { get { return renderMode == RenderMode.ScreenSpaceOverlay; } }
        internal Camera EventCamera { get { return worldCamera != null ? worldCamera : Camera.main; } }
        internal int EffectiveSortingOrder { get { return isRootCanvas ? sortingOrder : rootCanvas.sortingOrder; } }

        private void Awake() { Fit(); }
        private void OnEnable() { Fit(); }

        /// <summary>Stand-in: places a root overlay canvas on the screen (called whenever its geometry is asked).</summary>
        internal void Fit()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || !IsOverlay || !isRootCanvas)
            {
                return;
            }
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.localScale = Vector3.one;
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

        /// <summary>Stand-in: the product of the alphas of the enabled groups on t and above.</summary>
        internal static float Alpha(Transform t)
        {
            float a = 1f;
            for (; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled) a *= g.alpha;
                }
            }
            return a;
        }
    }
}
