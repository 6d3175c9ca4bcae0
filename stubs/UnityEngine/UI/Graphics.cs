// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Text, Image, Mask,
// RectMask2D, and UnityEngine.TextAnchor. They hold their values; nothing is drawn (CommandPlayer.DescribeScreen lists the visible ones).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        /// <summary>Stand-in for the canvas renderer's alpha (what Toggle uses to show its check mark).</summary>
        internal float m_RendererAlpha = 1f;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return Canvas.Nearest(transform); } }

        /// <summary>Stand-in: the alpha a viewer sees (colour, renderer and canvas groups).</summary>
        internal float VisibleAlpha { get { return color.a * m_RendererAlpha * CanvasGroup.Alpha(transform); } }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [field: SerializeField] public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        [field: SerializeField] public int fontSize { get; set; } = 14;
        [field: SerializeField] public TextAnchor alignment { get; set; }
        [field: SerializeField] public bool supportRichText { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private float m_FillAmount = 1f;

        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Type type { get; set; }
        [field: SerializeField] public FillMethod fillMethod { get; set; }
        [field: SerializeField] public bool fillClockwise { get; set; } = true;
        [field: SerializeField] public int fillOrigin { get; set; }
        [field: SerializeField] public bool preserveAspect { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    /// <summary>Clips raycasts to its rectangle (GraphicRaycaster); showMaskGraphic is held.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        [field: SerializeField] public bool showMaskGraphic { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    /// <summary>Clips raycasts to its rectangle (GraphicRaycaster).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
