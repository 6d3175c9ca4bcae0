// Stand-in for the Unity engine's RectTransform: a Transform with anchors, pivot and size.
// anchoredPosition is a view over localPosition: localPosition.xy = parentRect.min +
// parentRect.size * Lerp(anchorMin, anchorMax, pivot) + anchoredPosition (no RectTransform parent: a zero rect).
// When this rect changes size, every RectTransform below keeps its anchoredPosition, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { if (m_AnchorMin != value) Change(() => m_AnchorMin = value, true); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { if (m_AnchorMax != value) Change(() => m_AnchorMax = value, true); } }
        public Vector2 pivot { get { return m_Pivot; } set { if (m_Pivot != value) Change(() => m_Pivot = value, true); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { if (m_SizeDelta != value) Change(() => m_SizeDelta = value, false); } }

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; Vector2 r = AnchorReference(); return new Vector2(p.x - r.x, p.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, value.z); }
        }

        /// <summary>The local rectangle: its size from the parent's size, the anchors and sizeDelta; (0,0) is the pivot.</summary>
        public Rect rect
        {
            get
            {
                Rect p = ParentRect();
                float w = p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        private Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        private Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            return new Vector2(p.xMin + p.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                               p.yMin + p.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        /// <summary>Applies a change of anchors, pivot or size; this object (if asked) and every RectTransform below keep their anchoredPosition.</summary>
        private void Change(System.Action set, bool keepOwn)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            if (keepOwn)
            {
                kept.Add(new KeyValuePair<RectTransform, Vector2>(this, anchoredPosition));
            }
            CollectBelow(this, kept);
            set();
            foreach (var k in kept)
            {
                k.Key.anchoredPosition = k.Value;
            }
        }

        private static void CollectBelow(Transform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                if (t.GetChild(i) is RectTransform c)
                {
                    kept.Add(new KeyValuePair<RectTransform, Vector2>(c, c.anchoredPosition));
                    CollectBelow(c, kept);
                }
            }
        }

        /// <summary>Stand-in: the four corners in screen pixels (z = distance from the camera for camera canvases).
        /// False when not under a Canvas or when a corner is behind the canvas camera.</summary>
        internal bool GetScreenCorners(Vector3[] corners)
        {
            Canvas canvas = Canvas.Nearest(this);
            if (canvas == null)
            {
                return false;
            }
            Canvas root = canvas.rootCanvas;
            root.Fit();
            return GetScreenCorners(corners, root);
        }

        /// <summary>Stand-in: as above, under a root canvas already placed by Fit.</summary>
        internal bool GetScreenCorners(Vector3[] corners, Canvas root)
        {
            GetWorldCorners(corners);
            Camera cam = root.IsOverlay ? null : root.EventCamera;
            if (cam == null)
            {
                return root.IsOverlay;
            }
            for (int i = 0; i < 4; i++)
            {
                corners[i] = cam.WorldToScreenPoint(corners[i]);
                if (corners[i].z <= 0f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Stand-in: the screen rectangle bounding the four screen corners.</summary>
        internal bool GetScreenRect(out Rect screenRect)
        {
            var c = new Vector3[4];
            screenRect = new Rect(0f, 0f, 0f, 0f);
            if (!GetScreenCorners(c))
            {
                return false;
            }
            float x0 = Mathf.Min(Mathf.Min(c[0].x, c[1].x), Mathf.Min(c[2].x, c[3].x));
            float x1 = Mathf.Max(Mathf.Max(c[0].x, c[1].x), Mathf.Max(c[2].x, c[3].x));
            float y0 = Mathf.Min(Mathf.Min(c[0].y, c[1].y), Mathf.Min(c[2].y, c[3].y));
            float y1 = Mathf.Max(Mathf.Max(c[0].y, c[1].y), Mathf.Max(c[2].y, c[3].y));
            screenRect = new Rect(x0, y0, x1 - x0, y1 - y0);
            return true;
        }
    }
}
