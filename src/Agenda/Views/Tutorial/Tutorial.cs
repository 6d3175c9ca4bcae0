using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Agenda.Ally;
using UnityEngine.UI;
using Agenda.Views.RegionView;
using Agenda.Regions;
using Agenda.Map;
using Agenda.Localization;
using System;
using Agenda.Views.OperationSelect;
using Agenda.Operations;
using System.Xml.Serialization;
using Agenda.Agency;
using Agenda.Views;
using Agenda.Agency.Upgrades;
using Advance.Utilities.ShowableElement;
using Agenda.Map.Windows;
using Agenda.Views.UpgradeTree;
using Agenda.Simulation;
using UnityEngine;
using Agenda.Timing;
using Agenda.AgencyWeapons;
using Agenda.Rebellion;
using Agenda.Warfare;

namespace Agenda.Views.Tutorial

{
    /// <summary>
    /// this class manages the whole Tutorial game, from initialization to an special end
    /// </summary>
    public class Tutorial : MonoBehaviour
	{
		/// <summary>
		/// UseOverride turns on the two flags below. With OverrideValue false, StartupTutorial is
		/// blocked. OverrideStart reads true only when both flags are set.
		/// </summary>
		public bool UseOverride;
		public bool OverrideValue;
		public bool OverrideDontDisableComponents;
		/// <summary>
		/// Holds the single live tutorial. Awake destroys any later object that carries a second
		/// Tutorial.
		/// </summary>
		public static Tutorial Instance;
		/// <summary>
		/// this will be set as parent of all the instantiated sequences
		/// like a holder
		/// </summary>
		public GameObject StepSequenceParentObject;

		#region Tutorial Steps
		#region Initialization
		[Header("Sequence Finish Counter")]
		public int CurrentSequencesFinished = 0;
		/// <summary>
		/// FinishSequence compares the finished count with this value. At exactly this value it
		/// opens TutorialEndSequence. Above it, the tips go on. With 9, the ninth finish opens the
		/// end menu; its continue keeps the tips coming and its finish shuts the tutorial down.
		/// </summary>
		public int MaxSequencesToFinish = 9;
		/// <summary>
		/// the sequence that is currently active if any
		/// </summary>
		[Header("First Sequence")]
		public TutorialStepSequence CurrentlyActiveSequence;
		#endregion

		#region Sequences
		/// <summary>
		/// this sequence is played at the beginning of the whole tutorial
		/// </summary>
		[Header("Special Sequences")]
		public TutorialStepSequence InitialSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after a first operation is made (regardless of it's type)
		/// </summary>
		public TutorialStepSequence FirstOperationResolveSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after an ally is deployed (regardless of its type
		/// </summary>
		public TutorialStepSequence FirstAllySequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after reaching a specific amount of influence
		/// </summary>
		public TutorialStepSequence InfluenceThresholdSequence;
		/// <summary>
		/// When true, SetupDifficulty replaces both thresholds with entry 0 of the weapon and
		/// rebellion point tables, so the inspector values apply only when false.
		/// </summary>
		public bool ShouldAutoSetInfExpThreshold = true;
		public float InfluenceThresholdForSequence = 0.1f;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after reaching a specific amount of exposure
		/// </summary>
		public TutorialStepSequence ExposureThresholdSequence;
		/// <summary>
		/// Triggers only on an upward crossing, like influence. With 0.1, a change from 0.05 to
		/// 0.12 fires. A change from 0.12 to 0.15, or from 0.15 to 0.08, does not.
		/// </summary>
		public float ExposureThresholdForSequence = 0.1f;
		/// <summary>
		/// this sequence is played on the start of the tutorial 
		/// after opening a region window for the first time
		/// </summary>
		public TutorialStepSequence RegionViewSequence;
		/// <summary>
		/// this sequence is played on the start of the tutorial 
		/// after clicking in the start of an operation of any type
		/// </summary>
		public TutorialStepSequence OperationStartSequence;
		/// <summary>
		/// this sequence is played on the start of the tutorial 
		/// after the upgrade view is opened
		/// </summary>
		public TutorialStepSequence UpgradeViewOpenSequence;
		/// <summary>
		/// this sequence is played on the start of the tutorial 
		/// after an upgrade is selected
		/// </summary>
		public TutorialStepSequence UpgradeSelectedSequence;
		/// <summary>
		/// this sequence is played on the start of the tutorial 
		/// after an upgrade is purchased
		/// </summary>
		public TutorialStepSequence UpgradePurchasedSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after a region without branch is opened 
		/// </summary>
		public TutorialStepSequence NoBranchRegionSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after x regions are opened
		/// if the first seq has already been played this sequence will not set
		/// handled by SetNewSequence() method
		/// </summary>
		public TutorialStepSequence RegionXOpeningAllySequence;
		/// <summary>
		/// Counts only region pushes that happen while no sequence is active and the selected
		/// region has a branch. With 3, the third such push starts the ally sequence. Nothing here
		/// resets it on shutdown.
		/// </summary>
		public int CurrentRegionOpeningCountForAllySequence = 0;
		public int TotalRegionOpeningCountForAllySequence = 3;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after an operation is selected but cannot be clicked to succeed
		/// </summary>
		public TutorialStepSequence OperationCannotBeStartedSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after an operation (any type) is completed and influence changes
		/// </summary>
		public TutorialStepSequence OperationChangedInfluenceSequence;
		/// <summary>
		/// this sequence is played at the start of the tutorial 
		/// after a war starts or breakdown starts
		/// </summary>
		public TutorialStepSequence WarfareOrBreakdownSequence;
		#endregion

		#region Last part sequence
		/// <summary>
		/// this sequence is started after the player completes <see cref="MaxSequencesToFinish" />
		/// instead of finishing the tutorial, it's a special menu that opens for players to continue playing on the tutorial or finish tutorial for good
		/// </summary>
		public TutorialStepSequence TutorialEndSequence;
		#endregion

		#region Visual Effects
		/// <summary>
		/// this prefab effect is loaded into all highlights, to indicate the user the place that must be clicked
		/// works with rect transforms to fit into all desired objects sizes
		/// </summary>
		public GameObject MarchingAntsPrefab;
		#endregion
		#endregion
		#region Completion control
		/// <summary>
		/// IDs of finished sequences. A sequence whose ID is listed gets no trigger on startup, and
		/// InitialSequence is not replayed.
		/// </summary>
		public List<int> GameplayCompletedStepSequences = new List<int>();
		#endregion
		#region Shutdown
		/// <summary>
		/// Seconds before the parent object is hidden. WaitForSeconds uses scaled time, so the wait
		/// does not progress while Time.timeScale is 0.
		/// </summary>
		[Header("Shutdown")] public float TutorialShutdownDelay = 0.5f;
		/// <summary>
		/// Edit-time action that adds a marching ants child under each leaf "Highlight Image"
		/// object.
		/// </summary>
		[ContextMenu("Apply Marching Ants On All Highlights")]
		private void ApplyMarchingAntsOnAllHighlights()
		{
			// true includes inactive objects, so highlights of hidden steps are covered too.
			RectTransform[] transformsInHierarchy = this.gameObject.GetComponentsInChildren<RectTransform>(true);
			for (int i = 0; i < transformsInHierarchy.Length; i++)
			{
				var item = transformsInHierarchy[i];
				GameObject itemObject = item.gameObject;
				//check if want is highlight child (not overlying parent object)
				if (itemObject.name.Contains("Highlight Image") && itemObject.transform.childCount == 0)
				{
					// Only childless highlight objects get ants, so running this again skips
					// highlights that already hold ants.
					GameObject marchingAnts = Instantiate(MarchingAntsPrefab, Vector3.zero, Quaternion.identity);
					RectTransform marchingRect = marchingAnts.GetComponent<RectTransform>();
					// SetParent keeps the world position by default, so the local position,
					// anchored position, size delta and scale are reset after parenting.
					marchingRect.SetParent(item);
					marchingRect.localPosition = Vector3.zero;
					marchingRect.anchoredPosition3D = Vector3.zero;
					marchingRect.sizeDelta = Vector3.zero;
					marchingRect.localScale = Vector3.one;
				}
			}
		}
		#endregion
		/// <summary>
		/// Every trigger handler checks this, so only one sequence runs at a time.
		/// </summary>
		public bool IsTutorialActive { get { return CurrentlyActiveSequence != null; } }

		void Awake()
		{
			Debug.Log("Tutorial awake " + this.gameObject.name + (this.gameObject.transform.parent != null ? this.gameObject.transform.parent.name : " no parent"));

			// A duplicate destroys its own GameObject and returns, so the first instance stays in
			// Instance.
			if (Instance != null && Instance != this)
			{
				Debug.LogError("Tutorial already exists");
				Destroy(this.gameObject);
				return;
			}

			Instance = this;
		}
		#region Control
		public bool OverrideStart { get { return UseOverride && OverrideValue; } }
		public bool OverridePreventStart { get { return UseOverride && !OverrideValue; } }

		public void SetupDifficulty()
		{
			if (ShouldAutoSetInfExpThreshold)
			{
				// Index 0 of both point tables is read, so both tables must be non-empty when
				// auto-setting is on.
				var difficultyData = AgencyWeaponsManager.Instance.AgencyWeaponPoints[0];
				InfluenceThresholdForSequence = difficultyData.Influence;
				var rebelDifficultyData = RebellionManager.Instance.RebellionPoints[0];
				ExposureThresholdForSequence = rebelDifficultyData.Exposure;
			}
		}

		public void PresetInitialize(bool includeFirstStep)
		{
			StartupTutorial(includeFirstStep);
		}

		/// <summary>
		/// Subscribes triggers for pending sequences and the game-end handler. When
		/// includeFirstStep is set, it also starts InitialSequence unless that sequence already
		/// finished.
		/// </summary>
		private void StartupTutorial(bool includeFirstStep)
		{
			if (OverridePreventStart)
			{
				Debug.LogError("Tutorial Prevented By Override");
				return;
			}
			StepSequenceParentObject.SetActive(true);
			SubscribeSequencesToEvents();
			Agenda.Agency.Agency.Instance.OnGameEnd.AddListener(OnGameEnd);

			// InitialSequence must be assigned here, because its SequenceID is read whenever
			// includeFirstStep is true.
			if (includeFirstStep && !GameplayCompletedStepSequences.Contains(InitialSequence.SequenceID))
			{
				CurrentlyActiveSequence = InitialSequence;
				// CurrentlyActiveSequence is assigned first because NextStep does nothing while it
				// is null.
				NextStep();
			}
		}

		private void OnGameEnd(bool didWin)
		{
			ShutdownTutorial();
		}

		/// <summary>
		/// Showing reruns startup without the initial sequence. Hiding shuts down.
		/// </summary>
		public void UpdateVisibility(bool isShowing)
		{
			if (isShowing)
			{
				StartupTutorial(false);
			}
			else
			{
				ShutdownTutorial();
			}
		}

		/// <summary>
		/// Assigns only when nothing is active, so a running sequence is never replaced. This does
		/// not start any steps.
		/// </summary>
		public void SetNewSequence(TutorialStepSequence sequence)
		{
			if (CurrentlyActiveSequence == null)
			{
				Debug.LogError("Set new step sequence");
				CurrentlyActiveSequence = sequence;
			}
		}

		/// <summary>
		/// ShutdownTutorial unsubscribes again when the parent is active. Removing a listener that
		/// is not attached has no effect.
		/// </summary>
		public void CloseAllTutorialSequences()
		{
			if (CurrentlyActiveSequence != null)
			{
				CurrentlyActiveSequence.CloseSteps();
				CurrentlyActiveSequence = null;
			}
			UnsubscribeSequencesFromEvents();
			TimeManager.Instance.SetSafePlayerChoice();
			ShutdownTutorial();
		}

		/// <summary>
		/// Removes every trigger whether or not it was added. The upgrade tree and the region view
		/// screen are checked for null because they may not exist yet.
		/// </summary>
		private void UnsubscribeSequencesFromEvents()
		{
			Debug.LogWarning("Tutorial Unsubscribe");

			OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolved);

			AllyManager.Instance.OnRegionAllyStart.RemoveListener(OnAllyRegionStart);

			Agenda.Agency.Agency.Instance.OnExposureChanged.RemoveListener(OnExposureChanged);
			Agenda.Agency.Agency.Instance.OnInfluenceChanged.RemoveListener(OnInfluenceChanged);

			Interface.Instance.OnPush.RemoveListener(OnRegionViewPush);

			OperationManager.Instance.OnOperationStart.RemoveListener(OnOperationStart);
			WorldCamera.Instance.OnWindowChange.RemoveListener(OnWindowChange);
			AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener(OnAgencyUpgradeIncreaseLevelHandler);
			AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener(OnAgencyUpgradeDecreaseLevelHandler);
			if (Agenda.Views.UpgradeTree.UpgradeTree.Instance != null)
			{
				Agenda.Views.UpgradeTree.UpgradeTree.Instance.SelectedChanged.RemoveListener(SelectedUpgradeChangedHandler);
			}
			Interface.Instance.OnPush.RemoveListener(OnRegionViewPushNoBranch);
			Interface.Instance.OnPush.RemoveListener(OnRegionViewPushCounted);
			Interface.Instance.OnPush.RemoveListener(OnRegionViewPushOperationRequirements);
			if (Interface.Instance.RegionViewScreenInstance != null)
			{
				OperationSetupScreen setupScreen = Interface.Instance.RegionViewScreenInstance.GetComponentInChildren<OperationSetupScreen>();
				if (setupScreen != null)
				{
					setupScreen.OnSetupOperation.RemoveListener(OnSetupOperation);
				}
			}
			OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolvedInfluence);

			WarfareManager.Instance.OnWarfareStarted.RemoveListener(OnWarfareStarted);
			Agenda.Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.RemoveListener(OnBreakdownStarted);
		}

		/// <summary>
		/// CurrentlyActiveSequence must be non-null here, since its ID is recorded first. It is
		/// then cleared and counted before the end checks. forceFinishTutorial shuts down at any
		/// count.
		/// </summary>
		public void FinishSequence(bool forceFinishTutorial = false)
		{
			GameplayCompletedStepSequences.Add(CurrentlyActiveSequence.SequenceID);
			Instance.CurrentlyActiveSequence = null;
			CurrentSequencesFinished++;

			if (forceFinishTutorial)
			{
				ShutdownTutorial();
			}
			else if (CurrentSequencesFinished == MaxSequencesToFinish)
			{
				TutorialEndSequence.StartSteps();
			}
		}

		#endregion
		#region Behavior
		/// <summary>
		/// The game-end listener is always removed. Everything else runs only while the parent is
		/// active, so a later call does nothing more.
		/// </summary>
		private void ShutdownTutorial()
		{
			Agenda.Agency.Agency.Instance.OnGameEnd.RemoveListener(OnGameEnd);

			if (StepSequenceParentObject.activeSelf)
			{
				UnsubscribeSequencesFromEvents();
				// The coroutine is started by its name as a string, so that name must match the
				// method.
				StartCoroutine("ShutdownTutorialCoroutine");
			}
		}

		private IEnumerator ShutdownTutorialCoroutine()
		{
			yield return new WaitForSeconds(TutorialShutdownDelay);
			StepSequenceParentObject.SetActive(false);
		}

		/// <summary>
		/// Each trigger is added only if its sequence is assigned and its ID is not among the
		/// finished ones. Two upgrade handlers share OnUpgradePointsChanged and are told apart by
		/// the direction of the change.
		/// </summary>
		private void SubscribeSequencesToEvents()
		{
			if (FirstOperationResolveSequence != null && !GameplayCompletedStepSequences.Contains(FirstOperationResolveSequence.SequenceID))
			{
				OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolved);
			}

			if (FirstAllySequence != null && !GameplayCompletedStepSequences.Contains(FirstAllySequence.SequenceID))
			{
				AllyManager.Instance.OnRegionAllyStart.AddListener(OnAllyRegionStart);
			}

			if (ExposureThresholdSequence != null && !GameplayCompletedStepSequences.Contains(ExposureThresholdSequence.SequenceID))
			{
				Agenda.Agency.Agency.Instance.OnExposureChanged.AddListener(OnExposureChanged);
			}

			if (InfluenceThresholdSequence != null && !GameplayCompletedStepSequences.Contains(InfluenceThresholdSequence.SequenceID))
			{
				Agenda.Agency.Agency.Instance.OnInfluenceChanged.AddListener(OnInfluenceChanged);
			}

			if (RegionViewSequence != null && !GameplayCompletedStepSequences.Contains(RegionViewSequence.SequenceID))
			{
				Interface.Instance.OnPush.AddListener(OnRegionViewPush);
			}

			if (OperationStartSequence != null && !GameplayCompletedStepSequences.Contains(OperationStartSequence.SequenceID))
			{
				OperationManager.Instance.OnOperationStart.AddListener(OnOperationStart);
			}

			if (UpgradeViewOpenSequence != null && !GameplayCompletedStepSequences.Contains(UpgradeViewOpenSequence.SequenceID))
			{
				WorldCamera.Instance.OnWindowChange.AddListener(OnWindowChange);
				AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener(OnAgencyUpgradeIncreaseLevelHandler);
			}
			if (UpgradeSelectedSequence != null && !GameplayCompletedStepSequences.Contains(UpgradeSelectedSequence.SequenceID))
			{
				// UpgradeTree.Instance must exist whenever UpgradeSelectedSequence is still
				// pending.
				Agenda.Views.UpgradeTree.UpgradeTree.Instance.SelectedChanged.AddListener(SelectedUpgradeChangedHandler);
			}
			if (UpgradePurchasedSequence != null && !GameplayCompletedStepSequences.Contains(UpgradePurchasedSequence.SequenceID))
			{
				AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener(OnAgencyUpgradeDecreaseLevelHandler);
			}

			if (NoBranchRegionSequence != null && !GameplayCompletedStepSequences.Contains(NoBranchRegionSequence.SequenceID))
			{
				// Three OnPush handlers are split by whether the selected region has a branch,
				// plus the setup-screen hook.
				Interface.Instance.OnPush.AddListener(OnRegionViewPushNoBranch);
			}
			if (RegionXOpeningAllySequence != null && !GameplayCompletedStepSequences.Contains(RegionXOpeningAllySequence.SequenceID))
			{
				Interface.Instance.OnPush.AddListener(OnRegionViewPushCounted);
			}
			if (OperationCannotBeStartedSequence != null && !GameplayCompletedStepSequences.Contains(OperationCannotBeStartedSequence.SequenceID))
			{
				Interface.Instance.OnPush.AddListener(OnRegionViewPushOperationRequirements);
			}
			if (OperationChangedInfluenceSequence != null && !GameplayCompletedStepSequences.Contains(OperationChangedInfluenceSequence.SequenceID))
			{
				OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolvedInfluence);
			}

			if (WarfareOrBreakdownSequence != null && !GameplayCompletedStepSequences.Contains(WarfareOrBreakdownSequence.SequenceID))
			{
				WarfareManager.Instance.OnWarfareStarted.AddListener(OnWarfareStarted);
				Agenda.Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.AddListener(OnBreakdownStarted);
			}
		}

		/// <summary>
		/// Like every trigger handler below, this ignores the event while a sequence is active.
		/// When it does fire, it removes its own listeners before starting, so the sequence plays
		/// once.
		/// </summary>
		private void OnWarfareStarted(WarfareState state)
		{
			//if already something else, not allow
			if (CurrentlyActiveSequence == null)
			{
				// War and breakdown share one sequence, so either event removes both listeners.
				WarfareManager.Instance.OnWarfareStarted.RemoveListener(OnWarfareStarted);
				Agenda.Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.RemoveListener(OnBreakdownStarted);

				WorldCamera.Instance.MoveToRegionCenter(state.Region1, state.Region2);
				WarfareOrBreakdownSequence.StartSteps();
			}
		}

		private void OnBreakdownStarted(Region region)
		{
			//if already something else, not allow
			if (CurrentlyActiveSequence == null)
			{
				WarfareManager.Instance.OnWarfareStarted.RemoveListener(OnWarfareStarted);
				Agenda.Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.RemoveListener(OnBreakdownStarted);
				WorldCamera.Instance.MoveToRegion(region);
				WarfareOrBreakdownSequence.StartSteps();
			}
		}

		private void OnWindowChange(CameraWindowType type)
		{
			if (type == CameraWindowType.Upgrades && CurrentlyActiveSequence == null)
			{
				WorldCamera.Instance.OnWindowChange.RemoveListener(OnWindowChange);
				AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener(OnAgencyUpgradeIncreaseLevelHandler);
				UpgradeViewOpenSequence.StartSteps();
			}
		}

		/// <summary>
		/// The upgrade view sequence starts either from opening the Upgrades window or from a point
		/// gain (old &lt; new). Either path removes both listeners.
		/// </summary>
		private void OnAgencyUpgradeIncreaseLevelHandler(int oldUpgradePointCount, int newUpgradePointCount)
		{
			if (CurrentlyActiveSequence == null && oldUpgradePointCount < newUpgradePointCount)
			{
				WorldCamera.Instance.OnWindowChange.RemoveListener(OnWindowChange);
				AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener(OnAgencyUpgradeIncreaseLevelHandler);
				UpgradeViewOpenSequence.StartSteps();
			}
		}

		/// <summary>
		/// A purchase is recognized as the point count going down.
		/// </summary>
		private void OnAgencyUpgradeDecreaseLevelHandler(int oldUpgradePointCount, int newUpgradePointCount)
		{
			if (CurrentlyActiveSequence == null && oldUpgradePointCount > newUpgradePointCount)
			{
				AgencyUpgradeManager.Instance.OnUpgradePointsChanged.RemoveListener(OnAgencyUpgradeDecreaseLevelHandler);
				UpgradePurchasedSequence.StartSteps();
			}
		}

		private void SelectedUpgradeChangedHandler(UpgradeTreeNode node)
		{
			// A null node, such as a deselection, does not trigger.
			if (CurrentlyActiveSequence == null && node != null)
			{
				Agenda.Views.UpgradeTree.UpgradeTree.Instance.SelectedChanged.RemoveListener(SelectedUpgradeChangedHandler);
				UpgradeSelectedSequence.StartSteps();
			}
		}

		private void OnOperationResolved(Operation o, bool isSuccess)
		{
			if (CurrentlyActiveSequence == null)
			{
				OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolved);
				FirstOperationResolveSequence.StartSteps();
			}
		}

		private void OnAllyRegionStart(Region region)
		{
			if (CurrentlyActiveSequence == null)
			{
				AllyManager.Instance.OnRegionAllyStart.RemoveListener(OnAllyRegionStart);
				FirstAllySequence.StartSteps();
			}
		}

		private void OnExposureChanged(float oldExposure, float newExposure)
		{
			if (CurrentlyActiveSequence == null && oldExposure < ExposureThresholdForSequence && newExposure >= ExposureThresholdForSequence)
			{
				Agenda.Agency.Agency.Instance.OnExposureChanged.RemoveListener(OnExposureChanged);
				ExposureThresholdSequence.StartSteps();
			}
		}

		private void OnInfluenceChanged(float oldInfluence, float newInfluence)
		{
			if (CurrentlyActiveSequence == null && oldInfluence < InfluenceThresholdForSequence && newInfluence >= InfluenceThresholdForSequence)
			{
				Agenda.Agency.Agency.Instance.OnInfluenceChanged.RemoveListener(OnInfluenceChanged);
				InfluenceThresholdSequence.StartSteps();
			}
		}

		/// <summary>
		/// Fires only for regions with a branch. Regions without a branch go to
		/// OnRegionViewPushNoBranch.
		/// </summary>
		private void OnRegionViewPush(InterfaceScreen screen)
		{
			if (CurrentlyActiveSequence == null && screen != null)
			{
				if (WorldMap.Instance.SelectedRegion != null && WorldMap.Instance.SelectedRegion.Branch)
				{
					Interface.Instance.OnPush.RemoveListener(OnRegionViewPush);
					RegionViewSequence.StartSteps();
				}
			}
		}

		private void OnRegionViewPushCounted(InterfaceScreen screen)
		{
			if (CurrentlyActiveSequence == null && screen != null)
			{
				if (WorldMap.Instance.SelectedRegion != null && WorldMap.Instance.SelectedRegion.Branch)
				{
					CurrentRegionOpeningCountForAllySequence++;
					if (CurrentRegionOpeningCountForAllySequence >= TotalRegionOpeningCountForAllySequence)
					{
						Interface.Instance.OnPush.RemoveListener(OnRegionViewPushCounted);
						RegionXOpeningAllySequence.StartSteps();
					}
				}
			}
		}

		private void OnRegionViewPushNoBranch(InterfaceScreen screen)
		{
			if (CurrentlyActiveSequence == null && screen != null)
			{
				if (WorldMap.Instance.SelectedRegion != null && !WorldMap.Instance.SelectedRegion.Branch)
				{
					Interface.Instance.OnPush.RemoveListener(OnRegionViewPushNoBranch);
					NoBranchRegionSequence.StartSteps();
				}
			}
		}

		/// <summary>
		/// assign a new event listener after the screen is instantiated
		/// </summary>
		/// <param name="screen"></param>
		private void OnRegionViewPushOperationRequirements(InterfaceScreen screen)
		{
			// Does not check for an active sequence. It hooks OnSetupOperation on the first
			// RegionViewScreen push, then detaches itself. The listener is added through
			// OperationSelectScreen but removed through GetComponentInChildren, so both must reach
			// the same component.
			if (screen is RegionViewScreen)
			{
				Interface.Instance.RegionViewScreenInstance.OperationSelectScreen.OperationSetupScreen.OnSetupOperation.AddListener(OnSetupOperation);
				Interface.Instance.OnPush.RemoveListener(OnRegionViewPushOperationRequirements);
			}
		}

		private void OnSetupOperation(Operation o, bool canBePreviewed)
		{
			if (CurrentlyActiveSequence == null)
			{
				// Fires only when the operation can neither be previewed nor paid for.
				if (!canBePreviewed && !o.TotalCost.CanPay())
				{
					Interface.Instance.RegionViewScreenInstance.GetComponentInChildren<OperationSetupScreen>().OnSetupOperation.RemoveListener(OnSetupOperation);
					OperationCannotBeStartedSequence.StartSteps();
				}
			}
		}

		private void OnOperationResolvedInfluence(Operation o, bool isSuccess)
		{
			if (CurrentlyActiveSequence == null)
			{
				var influenceChange = o.InfluenceChangeByOutcome();
				// Any nonzero outcome counts, whether a gain or a loss.
				if (influenceChange != 0)
				{
					OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolvedInfluence);
					OperationChangedInfluenceSequence.StartSteps();
				}
			}
		}

		private void OnOperationStart(Operation operation)
		{
			if (CurrentlyActiveSequence == null)
			{
				OperationManager.Instance.OnOperationStart.RemoveListener(OnOperationStart);
				OperationStartSequence.StartSteps();
			}
		}
		#endregion
		#region Next Steps
		/// <summary>
		/// Does nothing but log. The argument is ignored.
		/// </summary>
		public void StopTutorial(bool shouldPreventFromShowingAgain = false)
		{
			Debug.LogError("Obsolete method from the old version");
		}

		/// <summary>
		/// Advances the active sequence exactly once. If the current step has a standalone toggle
		/// that is on, GameLogic stops showing the tutorial and NextStep gets true instead of
		/// false.
		/// </summary>
		public void NextStep()
		{
			if (this.CurrentlyActiveSequence != null)
			{
				bool shouldCallNext = true;
				// An index of -1, or one past the last step, skips the toggle check.
				if (CurrentlyActiveSequence.CurrentStep > -1 && CurrentlyActiveSequence.CurrentStep < CurrentlyActiveSequence.Steps.Count)
				{
					var currentStep = this.CurrentlyActiveSequence.Steps[CurrentlyActiveSequence.CurrentStep];
					var detectStandaloneToggle = currentStep.GetComponentInChildren<TutorialShowStandaloneToggle>();
					if (detectStandaloneToggle != null && detectStandaloneToggle.ShouldStopTutorialSteps)
					{
						//drop tutorial mechanics internally
						Agenda.Gameplay.GameLogic.Instance.IsShowingTutorial = false;
						shouldCallNext = false;
						this.CurrentlyActiveSequence.NextStep(true);
					}
				}
				if (shouldCallNext)
				{
					this.CurrentlyActiveSequence.NextStep(false);
				}
			}
			else
			{
				Debug.Log("No currently active sequence");
			}
		}
		#endregion
	}
}
