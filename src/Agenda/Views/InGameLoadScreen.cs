/*
 * Lists the existing saves as load buttons and, on a click, loads that slot into the gameplay
 * scene and clears the interface stack. Start hides the child showable elements at once. It then
 * adds one button per non-empty local slot and, when Steam Cloud is used, one per non-empty cloud
 * slot. Open pauses time and Show takes camera control away. Close waits for the hide animation,
 * gives camera control back only if no screen is left on the stack, and restores the player's time
 * choice. The WorldCamera and TimeManager singletons are checked for null before each use.
 */
using System.Collections;
using Agenda.Views;
using Agenda.Views.WorldView;
using Agenda.Map;
using Agenda.Timing;
using UnityEngine;
using UnityEngine.UI;
using Advance.Utilities.ShowableElement;
using System.Collections.Generic;

namespace Agenda.Views
{
	public class InGameLoadScreen : InterfaceScreen
	{
		#region Properties
		[Header("Buttons")]
        public Button BackButton;
		public RectTransform ParentForLoads;
		public GameObject LoadButtonPrefab;
		public GameObject ClickBlockerObject;
		public List<Button> LoadButtonInstances = new List<Button>();

        public float ShowableElementsHideTime = 0.5f;
		#endregion

		#region Setup
		public override void Start()
		{
			ShowableElement[] showableElements = base.gameObject.GetComponentsInChildren<ShowableElement>();
			for (int i = 0; i < showableElements.Length; i++)
			{
				showableElements[i].HideInstant();
			}
			BackButton.onClick.AddListener(Interface.Instance.Pop);
			for (int i = 0; i < Saving.SaveManager.Instance.SaveSlotCount; i++)
			{
				if (!Saving.SaveManager.Instance.IsSaveEmpty(i))
				{
					// Slot labels count from one, so slot index 0 reads "Save #1" followed by its
					// date in brackets.
					CreateLoadButtonObject("Save #" + (i + 1) + "(" + Saving.SaveManager.Instance.GetSaveDateAsString(i) + ")", i);
				}
			}
			if (Saving.SaveManager.UseSteamCloud())
			{
				for (int i = 0; i < Saving.SaveManager.Instance.SaveCloudSlotCount; i++)
				{
					// GetCloudIndex maps cloud slot i to the index the save manager reads, and the
					// button later loads that mapped index.
					int cloudIndex = Saving.SaveManager.GetCloudIndex(i);
					if (!Saving.SaveManager.Instance.IsSaveEmpty(cloudIndex))
					{
						CreateLoadButtonObject("Cloud Save #" + (i + 1) + " (" + Saving.SaveManager.Instance.GetSaveDateAsString(cloudIndex) + ")", cloudIndex);
					}
				}
			}
		}

		private void CreateLoadButtonObject(string buttonText, int loadIndex)
		{
			GameObject buttonObject = Instantiate(LoadButtonPrefab);
			// The lambda captures this call's own loadIndex parameter, so each button created in
			// the loops loads its own slot.
			buttonObject.GetComponent<Button>().onClick.AddListener(() =>
			{
				PerformLoad(loadIndex);
			});
			// Passing false keeps the prefab's local layout values instead of keeping its world
			// position under the new parent.
			buttonObject.GetComponent<RectTransform>().SetParent(ParentForLoads, false);
			buttonObject.GetComponent<RectTransform>().localScale = Vector3.one;
			buttonObject.GetComponentInChildren<Text>().text = buttonText;
		}
		#endregion

		private void PerformLoad(int loadIndex)
		{
			// The blocker covers the screen while the load call runs, and the stack is cleared
			// before it is turned off.
			ClickBlockerObject.SetActive(true);
			Gameplay.GameLogic.Instance.LoadGameplayScene(true, loadIndex);
			Interface.Instance.ClearStack(false);
			ClickBlockerObject.SetActive(false);
		}

		#region Open / Close / Show / Hide

		public override IEnumerator Show()
		{
			ShowElementsTimed();
			if(WorldCamera.Instance != null)
            {
				WorldCamera.Instance.ControlEnabled = false;
			}
			OnShow.Invoke(this);
			yield break;
		}

		public override IEnumerator Open()
		{
			if(TimeManager.Instance != null)
            {
				TimeManager.Instance.SetTimeScale(Timing.TimeScale.Paused);
			}
			OnOpen.Invoke(this);
			yield break;
		}

		public override IEnumerator Hide()
		{
			HideElementsTimed();
			OnHide.Invoke(this);
			yield break;
		}

		public override IEnumerator Close()
		{
			HideElementsTimed();
			yield return new WaitForSeconds(ShowableElementsHideTime);
			if (Interface.Instance.Stack.Count == 0 && WorldCamera.Instance != null)
			{
				WorldCamera.Instance.ControlEnabled = true;
			}
			if (TimeManager.Instance != null)
			{
				TimeManager.Instance.SetSafePlayerChoice();
			}
			OnClose.Invoke(this);
			yield break;
		}

		#endregion
	}
}
