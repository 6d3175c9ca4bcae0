/*
 * Keeps the list of operation instances and the global tuning that operations read: time and
 * success factors from the current difficulty, debug overrides for success and chance, and
 * per-difficulty chance data. Instances enter the list through SpawnOperation as Setup previews,
 * or through LoadSpawnOperation restored from saved values. Either way, their OnResolveEnd is
 * wired to remove and destroy them and then raise OnOperationResolved. The resolve-all button is
 * enabled while any finished operation remains and is updated on completion and resolution.
 * Instance is set in Awake, so other objects must use it only after that.
 */
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Agency;
using Agenda.Operations.Conditions;
using Agenda.Regions;
using Agenda.Timing;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Operations
{
    public class OperationManager : MonoBehaviour
    {
        public static OperationManager Instance;

        [Header("Difficulty")]
        public float OperationCostFactor = 1;
        public float OperationExecutionTimeFactor = 1;
        public float OperationSuccessChanceFactor = 1;
        public float OperationExposureGainFactor = 1;

        [Header("Override operation success")]
        public bool IsOverridingOperationsSuccess = false;
        public bool ShouldOperationsSucceed = true;

        [Header("Override chances")]
        public bool IsUsingRiskForOutcomeChances = false;
        public bool IsUsingGlobalChanceOverride = false;

        public SafeEvent OnAllOperationsResolved = new SafeEvent();

        public List<Operation> OperationTemplates = new List<Operation>();

        /// <summary>
        /// Defaults, indexed by (int)OperationDifficultyType in Easy, Medium, Hard order; values
        /// saved on the component replace them. InfluencePowerDifferenceInterestRange keeps its
        /// class default of 0.3 here.
        /// </summary>
        public List<DataPerOperationDifficulty> OperationDataPerOperationDifficultyType = new List<DataPerOperationDifficulty>()
        {
            //Easy
            new DataPerOperationDifficulty()
            {
                MinimumChanceThreshold = -0.3f,
                MaximumChanceThreshold = 0.3f,
                ChanceOffset = 0.8f,
                ChanceScale = 0.1f
            },
            //Medium
            new DataPerOperationDifficulty()
            {
                MinimumChanceThreshold = -0.3f,
                MaximumChanceThreshold = 0.3f,
                ChanceOffset = 0.4f,
                ChanceScale = 0.5f
            },
            //Hard
            new DataPerOperationDifficulty()
            {
                MinimumChanceThreshold = -0.3f,
                MaximumChanceThreshold = 0.3f,
                ChanceOffset = 0.0f,
                ChanceScale = 0.9f
            }
        };

        public List<Color> ColorPerOperationImageBrightnessType = new List<Color>()
        {
            new Color(0, 0, 0, 0.5f),
            new Color(0, 0, 0, 0.25f)
        };

        /// <summary>
        /// Copies the current difficulty's factors. Operations read the time factor when
        /// RunOperation freezes durations and the success factor in CalculateChance, so this must
        /// run before operations start to affect them.
        /// </summary>
        public void SetupDifficulty()
        {
            OperationCostFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.OperationCostFactor;
            OperationExecutionTimeFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.OperationExecutionTimeFactor;
            OperationSuccessChanceFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.OperationSuccessChanceFactor;
            OperationExposureGainFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.OperationExposureGainFactor;
        }

        [HideInInspector]
        public List<Operation>
            Operations = new List<Operation>();

        public SafeEvent<Operation> OnOperationSelected = new SafeEvent<Operation>();
        public SafeEvent<Operation, bool> OnOperationResolved = new SafeEvent<Operation, bool>();
        public SafeEvent<Operation, bool> OnOperationResolvedSilent = new SafeEvent<Operation, bool>();
        public SafeEvent<Operation> OnOperationCompleted = new SafeEvent<Operation>();
        public SafeEvent<Operation> OnOperationStart = new SafeEvent<Operation>();

        public Button ResolveAllButton;

        /// <summary>
        /// Both completion and resolution recount finished operations to update the button.
        /// </summary>
        void Awake()
        {
            Instance = this;
            OnOperationCompleted.AddListener(OnOperationCompletedResolvedUpdateInteractable);
            OnOperationResolved.AddListener((operation, isSuccess) => OnOperationCompletedResolvedUpdateInteractable(operation));
            _myTransform = transform;
        }

        /// <summary>
        /// On resolution this runs after RemoveOperation has already taken the operation out of the
        /// list, so it no longer counts.
        /// </summary>
        void OnOperationCompletedResolvedUpdateInteractable(Operation operation)
        {
            ResolveAllButton.interactable = GetCompletedOperationsCount() > 0;
        }

        public List<Operation> GetOperationsInRegion(Region region)
        {
            var list = new List<Operation>();
            for (var operationLoop = 0; operationLoop < Operations.Count; operationLoop++)
            {
                var operation = Operations[operationLoop];
                if (operation.Region == region && operation.State != OperationState.Setup)
                    list.Add(operation);
            }
            return list;
        }

        Transform _myTransform;

        /// <summary>
        /// Creates an instance from a prefab as a child of this manager, in Setup and without a
        /// region. It is listed at once, so GetOperationsInRegion and similar checks must skip
        /// Setup. When it resolves, it is removed and destroyed before OnOperationResolved fires.
        /// </summary>
        public Operation SpawnOperation(Operation operationPrefab)
        {
            var operationObject = Instantiate(operationPrefab.gameObject);
            operationObject.transform.SetParent(_myTransform);
            var operationInstance = operationObject.GetComponent<Operation>();
            operationInstance.OnResolveEnd.AddListener((resolvedOperation, isSuccess) =>
            {
                RemoveOperation(operationInstance);
                OnOperationResolved.Invoke(operationInstance, isSuccess);
            });

            Operations.Add(operationInstance);
            return operationInstance;
        }

        /// <summary>
        /// Rebuilds a saved operation from the template with the same NameKey. Region and State are
        /// set first because OverrideInitialize and LoadRunOperation branch on State. A
        /// selectedOutcomeIndex of -1 means none; any other value indexes the template's Outcomes.
        /// Parameter options are applied by position, so their count must not exceed Parameters.
        /// The activity display is created before LoadRunOperation raises the saved state's events.
        /// </summary>
        public void LoadSpawnOperation(string operationNameKey, int expiredDuration, Region region, OperationState currentOperationState,
				int planningDurationActive, int executionDurationActive, List<int> selectedParameterOptions, int selectedOutcomeIndex)
        {
            for (var loop = 0; loop < OperationTemplates.Count; loop++)
            {
                if (OperationTemplates[loop].NameKey == operationNameKey)
                {
                    var operation = Instantiate(OperationTemplates[loop]);
                    operation.gameObject.transform.SetParent(_myTransform);
                    operation.OnResolveEnd.AddListener((resolvedOperation, isSuccess) =>
                    {
                        RemoveOperation(operation);
                        OnOperationResolved.Invoke(operation, isSuccess);
                    });
                    operation.Region = region;
                    operation.State = currentOperationState;

                    if (selectedOutcomeIndex == -1)
                        operation.SelectedOutcome = null;
                    else
                        operation.SelectedOutcome = operation.Outcomes[selectedOutcomeIndex];

                    for(var optionLoop = 0; optionLoop < selectedParameterOptions.Count; optionLoop++)
						operation.Parameters[optionLoop].SelectedIndex = selectedParameterOptions[optionLoop];

					operation.OverrideInitialize(expiredDuration, planningDurationActive, executionDurationActive);

					Operations.Add(operation);

                    WorldActivity.WorldActivityDisplayManager.Instance.CreateActivityDisplay(operation);
                    operation.LoadRunOperation();
                }
            }
        }

        /// <summary>
        /// Identity is name key plus region, the same pair CheckConditions keeps unique among
        /// running operations; a preview in Setup shares it with a running operation of its
        /// template, so RemoveOperation looks for the instance itself. Returns -1 when there is no match.
        /// </summary>
        public int IndexOfOperation(Operation operation)
        {
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                var current = Operations[loop];
                if (current.NameKey == operation.NameKey && current.Region == operation.Region)
                {
                    return loop;
                }
            }

            return -1;
        }

        public void RemoveOperation(Operation operation)
        {
            // Matches by reference, since Equals would treat any operation with the same NameKey
            // as equal, such as a preview or the same operation in another region. An operation
            // not in the list is ignored.
            var index = Operations.FindIndex(current => ReferenceEquals(current, operation));
            if (index >= 0)
            {
                // Destroy takes effect later in the frame, but RemoveAt takes the operation out of
                // the list immediately.
                Destroy(Operations[index].gameObject);
                Operations.RemoveAt(index);
            }
        }

        /// <summary>
        /// True for any state past Setup, planning and finished included, not only execution.
        /// </summary>
        public bool IsOperationExecutingInRegion(Operation operation, Region region)
        {
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                if (Operations[loop].State != OperationState.Setup && Operations[loop].NameKey == operation.NameKey && Operations[loop].Region == region)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Calls Resolve() on all finished operations.
        /// </summary>
        public void ResolveAllOperations()
        {
            // Finished operations are copied first because each Resolve removes its operation from
            // Operations through the OnResolveEnd listener, which would shift indexes in a loop
            // over Operations itself.
            var list = new List<Operation>();
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                if (Operations[loop].IsFinished) list.Add(Operations[loop]);
            }

            //Go backwards since operation currently get deleted if they are resolved.
            for (var loop = list.Count - 1; loop >= 0; loop--)
            {
                var operation = list[loop];
                if (operation.IsFinished)
                    operation.Resolve();
            }

            ResolveAllButton.interactable = false;

            // Fires only when at least one operation was resolved.
            if (list.Count > 0)
				OnAllOperationsResolved.Invoke();
        }

        public bool AreThereCompletedOperations()
        {
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                if (Operations[loop].IsFinished)
                    return true;
            }
            return false;
        }

        private int GetActiveOperationsCount()
        {
            var result = 0;
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                if (!Operations[loop].IsFinished)
                    result++;
            }
            return result;
        }

        private int GetCompletedOperationsCount()
        {
            var result = 0;
            for (var loop = 0; loop < Operations.Count; loop++)
            {
                if (Operations[loop].IsFinished)
                    result++;
            }
            return result;
        }
    }
}
