// Stand-in for the Unity engine's UI layout components (UnityEngine.UI): they hold their settings;
// no layout is computed (children keep the positions and sizes they are given).
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        [field: SerializeField] public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [field: SerializeField] public float spacing { get; set; }
        [field: SerializeField] public bool childForceExpandWidth { get; set; } = true;
        [field: SerializeField] public bool childForceExpandHeight { get; set; } = true;
        [field: SerializeField] public bool childControlWidth { get; set; } = true;
        [field: SerializeField] public bool childControlHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        [field: SerializeField] public Vector2 spacing { get; set; }
        [field: SerializeField] public Constraint constraint { get; set; }
        [field: SerializeField] public int constraintCount { get; set; } = 2;
    }

    public class LayoutElement : EventSystems.UIBehaviour
    {
        [field: SerializeField] public bool ignoreLayout { get; set; }
        [field: SerializeField] public float minWidth { get; set; } = -1f;
        [field: SerializeField] public float minHeight { get; set; } = -1f;
        [field: SerializeField] public float preferredWidth { get; set; } = -1f;
        [field: SerializeField] public float preferredHeight { get; set; } = -1f;
        [field: SerializeField] public float flexibleWidth { get; set; } = -1f;
        [field: SerializeField] public float flexibleHeight { get; set; } = -1f;
    }

    public class ContentSizeFitter : EventSystems.UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [field: SerializeField] public FitMode horizontalFit { get; set; }
        [field: SerializeField] public FitMode verticalFit { get; set; }
    }
}
