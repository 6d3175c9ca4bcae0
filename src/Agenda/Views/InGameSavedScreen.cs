/*
 * Lists every save slot as a button, empty or not, and writes the current game into the clicked
 * slot before clearing the interface stack. Start hides the child showable elements at once. It
 * then builds the local slot buttons, and then the cloud slot buttons when Steam Cloud is used,
 * labelling empty slots as empty. Open pauses time and Show disables camera control. Close waits
 * ShowableElementsHideTime for the hide animation, re-enables the camera only when the stack is
 * empty and restores the player's time choice.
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
	public class InGameSavedScreen : InterfaceScreen
	{
		#region Properties
		[Header("Buttons")]
        public Button BackButton;
		public RectTransform ParentForSaves;
		public GameObject SaveButtonPrefab;
		public GameObject ClickBlockerObject;
		public List<Button> SaveButtonInstances = new List<Button>();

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
				if (Saving.SaveManager.Instance.IsSaveEmpty(i))
				{
					CreateSaveButtonObject("Empty Save Slot #" + (i + 1), i);
				}
				else
				{
					CreateSaveButtonObject("Save #" + (i + 1) + " (" + Saving.SaveManager.Instance.GetSaveDateAsString(i) + ")", i);
				}
			}
			if (Agenda.Saving.SaveManager.UseSteamCloud())
			{
				for (int i = 0; i < Saving.SaveManager.Instance.SaveCloudSlotCount; i++)
				{
					// GetCloudIndex turns cloud slot i into the shared slot index, so cloud slot 0
					// is labelled "#1" but saved under its mapped index.
					int cloudIndex = Saving.SaveManager.GetCloudIndex(i);
					if (Saving.SaveManager.Instance.IsSaveEmpty(cloudIndex))
					{
						CreateSaveButtonObject("Empty Cloud Save Slot #" + (i + 1), cloudIndex);
					}
					else
					{
						CreateSaveButtonObject("Cloud Save #" + (i + 1) + " (" + Saving.SaveManager.Instance.GetSaveDateAsString(cloudIndex) + ")", cloudIndex);
					}
				}
			}
		}

		private void CreateSaveButtonObject(string buttonText, int saveIndex)
		{
			GameObject buttonObject = Instantiate(SaveButtonPrefab);
			// Each lambda holds its own saveIndex argument, so the buttons created in the loops
			// keep distinct slots.
			buttonObject.GetComponent<Button>().onClick.AddListener(() =>
			{
				PerformSave(saveIndex);
			});
			buttonObject.GetComponent<RectTransform>().SetParent(ParentForSaves, false);
			buttonObject.GetComponent<RectTransform>().localScale = Vector3.one;
			buttonObject.GetComponentInChildren<Text>().text = buttonText;
		}
		#endregion

		private void PerformSave(int saveIndex)
		{
			// The click blocker stays active while Save runs, and then every screen is removed
			// from the interface stack.
			ClickBlockerObject.SetActive(true);
			Saving.SaveManager.Instance.Save(false, saveIndex);
			Interface.Instance.ClearStack(false);
			ClickBlockerObject.SetActive(false);
		}

		#region Open / Close / Show / Hide

		public override IEnumerator Show()
		{
			ShowElementsTimed();
			WorldCamera.Instance.ControlEnabled = false;
			OnShow.Invoke(this);
			yield break;
		}

		public override IEnumerator Open()
		{
			TimeManager.Instance.SetTimeScale(Timing.TimeScale.Paused);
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
			if (Interface.Instance.Stack.Count == 0)
			{
				WorldCamera.Instance.ControlEnabled = true;
			}
			TimeManager.Instance.SetSafePlayerChoice();
			OnClose.Invoke(this);
			yield break;
		}
		#endregion
	}
}
