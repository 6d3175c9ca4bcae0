// Stand-in for the Unity engine's UI graphics (UnityEngine.UI): Graphic, Text, Image.
// They hold their values; nothing is drawn (CommandPlayer.DescribeScreen lists the visible ones).
using UnityEngine.EventSystems;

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
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        [field: SerializeField] public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
