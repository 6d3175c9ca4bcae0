// Stand-in for the Unity engine's camera and rendering classes: Camera (perspective projection
// through its transform, looking down local +Z), Mesh, MeshFilter, Renderer kinds, Material, Shader, textures,
// Sprite, TextAsset, Gizmos, GUI. They hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> s_All = new List<Camera>();
        [SerializeField] float m_FieldOfView = 60f, m_NearClipPlane = 0.3f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main { get { foreach (Camera c in s_All) if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; } }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>Half the view height at distance z.</summary>
        float HalfHeight(float z) { return z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
        }

        /// <summary>z of the point is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var l = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { Vector3 v = WorldToViewportPoint(position); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

        /// <summary>A ray from the near plane through the point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(o, o - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];

        public Mesh() { }
        /// <summary>Setting the vertices recomputes the bounds.</summary>
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        /// <summary>
        /// Indices are not checked against the vertex count in this stub, whereas Unity logs an
        /// error and rejects a triangle array that references vertices out of bounds.
        /// </summary>
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly List<Material> m_Owned = new List<Material>();

        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }

        /// <summary>This renderer's own copy of its first material, made on first access (as Unity does).</summary>
        public Material material { get { return m_Materials.Length > 0 ? Own(0) : null; } }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m != null && !m_Owned.Contains(m)) { m = new Material(m) { name = m.name + " (Instance)" }; m_Materials[i] = m; m_Owned.Add(m); }
            return m;
        }

        /// <summary>World-space bounds: the mesh's for a MeshRenderer, else a point at the transform.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
                if (m == null) return base.bounds;
                Bounds lb = m.bounds;
                var b = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? lb.min.x : lb.max.x, (i & 2) == 0 ? lb.min.y : lb.max.y, (i & 4) == 0 ? lb.min.z : lb.max.z)));
                return b;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, Mathf.Max(0, count)); }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;
        public float time { get { return m_Time; } set { m_Time = value; } }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Find adds an entry for every name it is given, so it never returns null in this stub,
        /// unlike Unity, which returns null for a shader name it cannot find.
        /// </summary>
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        Shader() { }
        /// <summary>The shader with that name (one object per name).</summary>
        public static Shader Find(string name) { if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name }; return s; }
    }

    /// <summary>Named properties; "_Color" reads white and texture scales read one until set, like the usual shaders' defaults.</summary>
    public class Material : Object
    {
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; renderQueue = source.renderQueue; name = source.name; }
        public void CopyPropertiesFromMaterial(Material mat) { m_Props = new Dictionary<string, object>(mat.m_Props); }
        internal override Object CloneAsset() { return new Material(this); }

        T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out object v) && v is T t ? t : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    /// <summary>Pixels held in memory (a new texture is transparent black).</summary>
    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept, unlike Unity, which allocates
        /// mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { m_Width = width; m_Height = height; format = textureFormat; m_Pixels = new Color[width * height]; }
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_Pixels = (Color[])m_Pixels.Clone(); return t; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
        /// <summary>
        /// The body is empty because the pixels only live in the array, whereas Unity's Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>Pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        /// <summary>pivot is relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class TextAsset : Object
    {
        /// <summary>A text asset with this content.</summary>
        public TextAsset(string text) { this.text = text ?? ""; }
        public string text { get; }
        public override string ToString() { return text; }
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>Immediate-mode GUI, only called from OnGUI, which the stand-in never sends: nothing is drawn or pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
