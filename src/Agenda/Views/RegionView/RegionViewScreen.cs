/*
 * Drives the region detail view. It fills in the selected region's name, tagline, description and
 * tags, passes its lifecycle calls on to its OperationSelectScreen, and refreshes the power and
 * influence graphs. Open saves the world camera's position and zoom and subscribes to operation
 * events. Close unsubscribes, clears WorldMap's selected region and restores that camera state.
 * Show, Hide and Close block screen input with ScreenBlock while their timed element animations
 * run. ChangeRegion cycles through the regions WorldMap returns, and SetPartsActive lets tutorial
 * objects hide or reveal whole parts of the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Advance.Utilities.ShowableElement;
using Agenda.Views;
using Agenda.Map;
using Agenda.Map.Windows;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Timing;
using Agenda.Views.OperationSelect;
using Agenda.Views.WorldView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Agenda.Sound;
using UnityEngine.SceneManagement;

namespace Agenda.Views.RegionView
{
	public class RegionViewScreen : InterfaceScreen
	{
		public GameObject Content;
		public OperationSelectScreen OperationSelectScreen;
		/// <summary>
		/// Counts InterfaceUpdate calls made while a region is selected, and is reset to zero each
		/// time the operation screen is refreshed.
		/// </summary>
		private int _currentOperationScreenUpdateTick;

		/// <summary>
		/// Indexed by the integer value of RegionViewPartType, so the list order must match the
		/// enum order.
		/// </summary>
		public List<GameObject> RegionPartsPerType = new List<GameObject>();
		public int OperationScreenUpdateTick = 30;
		#region Hierarchy
		[Header("Hierarchy")]
		public RegionViewTags Tags;

		public Button BackButton;
		public Button NextRegionButton;
		public Button PreviousRegionButton;
		public Button ResolveRegionOperationsButton;
		

		#endregion
		#region Hierarhcy: Region Info
		[Header("Hierarhcy: Region Info")]
		public Text RegionNameText;
		public Text RegionTaglineText;
		public Text RegionDescriptionText;
		#endregion
		#region Info
		[Header("Info")]
		public Button PowerInfoButton;
		public Button InfluenceInfoButton;
		#endregion

		[HideInInspector]
		public List<RegionViewPowerGraph> powerGraphs = new List<RegionViewPowerGraph>();
		private List<RegionViewInfluenceGraph> influenceGraphs = new List<RegionViewInfluenceGraph>();


		private Region _lastSelectedRegion;

		/// <summary>
		/// Camera position and zoom are captured in Open and restored in Close.
		/// </summary>
		private Vector2 cameraPosition;
		private float cameraZoom;

		public bool CanResolveAllOperations = true;

		[Header("Hiding")]
		public float ShowableElementsShowTime = 1f;
		public float ShowableElementsHideTime = 1f;

		[SerializeField]
		private bool isBackButtonPointerDown;

		#region Parts
		public void SetPartsActive(List<RegionViewPartType> types, bool active)
		{
			for (int i = 0; i < types.Count; i++)
			{
				// Each type is cast to int to pick its GameObject: a type whose value is 2 uses
				// the third entry.
				GameObject obj = RegionPartsPerType[(int)types[i]];
				// Only a part that goes from inactive to active gets its position UI shown
				// instantly; parts that were already active are left alone.
				bool showUI = false;
				if(!obj.activeSelf && active)
				{
					showUI = true;
				}
				obj.SetActive(active);
				if (showUI)
				{
					ShowableElementPositionUI positionUI = obj.GetComponentInChildren<ShowableElementPositionUI>();
					if (positionUI) { positionUI.ShowInstant(); }
				}
			}
		}
		#endregion

		public bool IsBackButtonPointerDown
		{
			get
			{
				return isBackButtonPointerDown;
			}

		}

		public override void Start()
		{
			PowerInfoButton.onClick.AddListener(() =>
			{
				Interface.Instance.InfoScreen(InfoTopicType.Power);
			});

			InfluenceInfoButton.onClick.AddListener(() =>
			{
				Interface.Instance.InfoScreen(InfoTopicType.Influence);
			});


			BackButton.onClick.AddListener(() =>
			{
				Interface.Instance.Pop();
			});

			NextRegionButton.onClick.AddListener(() =>
			{
				ChangeRegion(+1);
			});

			PreviousRegionButton.onClick.AddListener(() =>
			{
				ChangeRegion(-1);
			});
			
			base.GetComponentsInChildren<RegionViewPowerGraph>(powerGraphs);
			base.GetComponentsInChildren<RegionViewInfluenceGraph>(influenceGraphs);

			HideElementsInstant();
		}

		/// <summary>
		/// Sets the flag read through IsBackButtonPointerDown; BackPointerUp clears it.
		/// </summary>
		public void BackPointerDown()
		{
			Debug.Log("Pointer down on back button");
			isBackButtonPointerDown = true;
		}

		public void BackPointerUp()
		{
			Debug.Log("Pointer up on back button");
			isBackButtonPointerDown = false;
		}

		public override void InterfaceUpdate()
		{
			base.InterfaceUpdate();

			if (WorldMap.Instance.SelectedRegion != null)
			{
				_currentOperationScreenUpdateTick++;
				// With OperationScreenUpdateTick at 30, the operation screen refreshes on every
				// 30th call. The value must be positive because it is the divisor of the modulo.
				if (_currentOperationScreenUpdateTick % OperationScreenUpdateTick == 0)
				{
					_currentOperationScreenUpdateTick = 0;
					OperationSelectScreen.InterfaceUpdate();
				}
				Region currentRegion = WorldMap.Instance.SelectedRegion;
				// Graphs refresh on every call while time runs. While time is paused they refresh
				// only when the selected region differs from _lastSelectedRegion.
				if (TimeManager.Instance.TimeScale != TimeScale.Paused || _lastSelectedRegion != currentRegion)
				{
					for (int i = 0; i < powerGraphs.Count; i++)
					{
						powerGraphs[i].UpdateValues(currentRegion);
					}
					for (int i = 0; i < influenceGraphs.Count; i++)
					{
						influenceGraphs[i].UpdateValues(currentRegion);
					}
				}
			}
		}

		#region Open / Close / Show / Hide

		public override IEnumerator Show()
		{
			RegionNameText.text = WorldMap.Instance.SelectedRegion.FriendlyName;
			RegionTaglineText.text = WorldMap.Instance.SelectedRegion.Tagline;
			RegionDescriptionText.text = WorldMap.Instance.SelectedRegion.Description;
			Content.SetActive(true);
			// Input stays blocked from here until the timed show has run for
			// ShowableElementsShowTime seconds.
			ScreenBlock.Instance.BlockScreen(true);

			ShowElementsTimed();
			WorldViewAgenda.Instance.Hide();
			Tags.Setup();
			ResolveRegionOperationsButton.interactable = OperationManager.Instance.AreThereCompletedOperations();
			// StartCoroutine by name runs the Show coroutine on the OperationSelectScreen
			// component, alongside this one.
			OperationSelectScreen.StartCoroutine("Show");
			yield return new WaitForSeconds(ShowableElementsShowTime);
			OnShow.Invoke(this);
			ScreenBlock.Instance.BlockScreen(false);
			WorldCamera.Instance.PopupClickOverrideEnabled = true;
			yield break;
		}

		public void ChangeRegion(int offset)
		{
			var regions = WorldMap.Instance.GetRegionsWithBranchesAndNeighbours();
			int index = regions.IndexOf(WorldMap.Instance.SelectedRegion);
			// Adding regions.Count keeps the value non-negative before the modulo, so the list
			// wraps. With 5 regions, index 4 plus 1 gives 0, and index 0 minus 1 gives 4. A
			// selected region that is not in the list gives IndexOf -1, so +1 lands on 0. The list
			// must not be empty.
			index = (index + offset + regions.Count) % regions.Count;
			WorldMap.Instance.SelectedRegion = regions[index];
			WorldCamera.Instance.ControlEnabled = false;
			WorldCamera.Instance.MoveToRegion(WorldMap.Instance.SelectedRegion);

			RegionNameText.text = WorldMap.Instance.SelectedRegion.FriendlyName;
			RegionTaglineText.text = WorldMap.Instance.SelectedRegion.Tagline;
			RegionDescriptionText.text = WorldMap.Instance.SelectedRegion.Description;
			Tags.Setup();
			OperationSelectScreen.SwitchTab(OperationSelectScreen.CurrentTab);
		}

		public override IEnumerator Open()
		{
			WorldCamera.Instance.SwitchWindow(CameraWindowType.RegionView);
			WorldCamera.Instance.ControlEnabled = false;
			// Saved before any region move, so Close can put the camera back where it was.
			cameraPosition = WorldCamera.Instance.Position;
			cameraZoom = WorldCamera.Instance.Zoom;
			// These listeners keep the resolve button's interactable state current; Close removes
			// them.
			OperationManager.Instance.OnOperationCompleted.AddListener(OnOperationCompleted);
			OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolved);

			OnOpen.Invoke(this);

			OperationSelectScreen.StartCoroutine("Open");
			yield break;
		}

		public override IEnumerator Hide()
		{
			OperationSelectScreen.StartCoroutine("Hide");
			ScreenBlock.Instance.BlockScreen(true);
			HideElementsTimed();
			OnHide.Invoke(this);
			yield return new WaitForSeconds(ShowableElementsHideTime);
			Content.SetActive(false);
			ScreenBlock.Instance.BlockScreen(false);
			Debug.LogError("RW HIDE");
			WorldCamera.Instance.PopupClickOverrideEnabled = false;
			yield break;
		}

		public override IEnumerator Close()
		{
			WorldCamera.Instance.SwitchWindow(CameraWindowType.Map);
			OperationSelectScreen.StartCoroutine("Close");
			ScreenBlock.Instance.BlockScreen(true);
			HideElementsTimed();
			
			OperationManager.Instance.OnOperationCompleted.RemoveListener(OnOperationCompleted);
			OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolved);
			// Clearing the selection also stops InterfaceUpdate from touching the graphs and the
			// operation screen.
			WorldMap.Instance.SelectedRegion = null;
			WorldCamera.Instance.Move(cameraPosition);
			WorldCamera.Instance.SetZoom(cameraZoom);
			WorldViewAgenda.Instance.Show();
			
			yield return new WaitForSeconds(ShowableElementsHideTime);
			// Camera control comes back only after the hide delay has passed.
			WorldCamera.Instance.ControlEnabled = true;
			Content.SetActive(false);
			OnClose.Invoke(this);
			ScreenBlock.Instance.BlockScreen(false);
		}

		private void OnOperationResolved(Operation operation, bool isSuccess)
		{
			// A resolved operation changes both the operation list and whether any completed
			// operations are left to resolve.
			OperationSelectScreen.UpdateOperationListFromOperationResolve();
			ResolveRegionOperationsButton.interactable = OperationManager.Instance.AreThereCompletedOperations();
		}

		private void OnOperationCompleted(Operation operation)
		{
			ResolveRegionOperationsButton.interactable = OperationManager.Instance.AreThereCompletedOperations();
		}
		#endregion

		/// <summary>
		/// Starts the desired-power colour tween on every power graph collected in Start;
		/// StopTweenDesiredPower resets them.
		/// </summary>
		public void StartTweenDesiredPower()
		{
			for (int i = 0; i < powerGraphs.Count; i++)
			{
				powerGraphs[i].DesiredPowerTweenColor.StartTween(null);
			}
		}

		public void StopTweenDesiredPower()
		{
			for (int i = 0; i < powerGraphs.Count; i++)
			{
				powerGraphs[i].DesiredPowerTweenColor.ResetTween();
			}
		}
	}
}
