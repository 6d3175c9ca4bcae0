using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.WorldView
{
    /// <summary>
    /// One line of the world view's information stack. Key names what was reported (the locale
    /// key of the line).
    /// </summary>
    public class InformationStackItem : MonoBehaviour
    {
        public Text Text;
        public string Key;

        public void Setup(string text, string key)
        {
            Text.text = text;
            Key = key;
        }
    }
}
