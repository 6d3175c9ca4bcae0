/*
 * Pause menu: Start wires the buttons to the interface's screens and to the main menu, and Open
 * pauses the game clock. Show enables Load only when SaveManager reports a current save and locks
 * world camera control. Close waits for the hide animation and unlocks the camera only when no
 * other screen remains stacked. It then restores either the player's speed or the time scale of
 * the screen left on top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Agenda.Gameplay;
using Agenda.Timing;
using Agenda.Saving;
using Agenda.Map;

namespace Agenda.Views
{
	public class InGameSettingsScreen : InterfaceScreen
	{
		[Header("Buttons")]
		public Button ResumeButton;
		public Button OptionsButton;
		public Button SaveGameButton;
		public Button LoadGameButton;
		public Button BackToMenuButton;

		public float ShowableElementsHideTime = 0.5f;

		public override void Start() {
			Advance.Utilities.ShowableElement.ShowableElement[] allElements = base.gameObject.GetComponentsInChildren<Advance.Utilities.ShowableElement.ShowableElement>();
			for (int i = 0; i < allElements.Length; i++) {
				allElements[i].HideInstant();
			}

			ResumeButton.onClick.AddListener(Interface.Instance.Pop);
			OptionsButton.onClick.AddListener( () => { Interface.Instance.OptionsScreen(); });
			SaveGameButton.onClick.AddListener( () => { Interface.Instance.InGameSavedScreen(); });
			LoadGameButton.onClick.AddListener( () => { Interface.Instance.InGameLoadScreen(); });
			BackToMenuButton.onClick.AddListener(LoadMainMenu);
		}

		public override IEnumerator Show() {
			LoadGameButton.interactable = SaveManager.IsThereCurrentSave();

			ShowElementsTimed();

			//Don't move the world when the screen opens
			WorldCamera.Instance.ControlEnabled = false;

			OnShow.Invoke(this);
			yield break;
		}

		public override IEnumerator Open() {
			TimeManager.Instance.SetTimeScale(TimeScale.Paused);

			OnOpen.Invoke(this);
			yield break;
		}

		public override IEnumerator Hide() {
			HideElementsTimed();

			OnHide.Invoke(this);
			yield break;
		}

		public override IEnumerator Close() {
			HideElementsTimed();
			yield return new WaitForSeconds(ShowableElementsHideTime);

			// A screen still on the stack keeps the camera locked.
			if(Interface.Instance.Stack.Count == 0) {
				WorldCamera.Instance.ControlEnabled = true;
			}

			TimeManager.Instance.SetSafePlayerChoice();

			OnClose.Invoke(this);
			yield break;
		}

		void LoadMainMenu() {
			GameLogic.Instance.LoadMainMenu();
		}
	}
}
