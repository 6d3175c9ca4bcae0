using System.Collections.Generic;
using UnityEngine;

namespace Advance.Unity.UI.Theme
{
    /// <summary>
    /// The interface's colours, one per UIColorElementType in the enum's order.
    /// </summary>
    public class UIThemeManager : MonoBehaviour
    {
        public static UIThemeManager Instance;

        public List<Color> Colors = new List<Color>();

        void Awake()
        {
            Instance = this;
        }

        public Color GetColor(UIColorElementType type)
        {
            return Colors[(int)type];
        }
    }
}
