// Stand-in for the Unity engine's UI layout groups (UnityEngine.UI): no layout is computed
// (children keep the positions and sizes they are given).
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : EventSystems.UIBehaviour { }
    public class VerticalLayoutGroup : EventSystems.UIBehaviour { }
}
