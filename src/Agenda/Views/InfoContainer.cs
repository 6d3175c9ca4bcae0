/*
 * Inspector data tying an info topic type to its button, content object and title key.
 */
using UnityEngine;
using UnityEngine.UI;
using Advance.Utilities.ShowableElement;

namespace Agenda.Views
{
	[System.Serializable]
	public class InfoContainer
	{
		public InfoTopicType Type;
		public Button Button;
		public GameObject TopicInfoParent;
		public string TitleKey;
	}
}
