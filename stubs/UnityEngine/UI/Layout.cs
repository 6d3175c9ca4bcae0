// Stand-in for the Unity engine's vertical layout group (UnityEngine.UI): no layout is computed
// (children keep the positions and sizes they are given).
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : EventSystems.UIBehaviour { }
}
