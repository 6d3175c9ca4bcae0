/*
 * Opens a new info screen preselected on TopicType, through Interface.Instance, whenever the
 * assigned button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views
{
    public class OpenInfoScreenOnClick : MonoBehaviour
    {
        public Button Button;
        public InfoTopicType TopicType;

        private void Start()
        {
            Button.onClick.AddListener(delegate
            {
                Interface.Instance.InfoScreen(TopicType);
            });
        }
    }
}
