/*
 * Shows one running operation in a region view: its state text, a progress bar, and a resolve
 * button once execution ends. Setup binds the entry to an operation, hides the cost and
 * description of the shared OperationSelectItem, and subscribes to the operation's execution-end
 * and resolve-end events. Update refreshes the state text when the language or state changes, and
 * refreshes the progress while time is not paused. When the operation resolves, OnDisableRunning
 * restores the cost view and the listeners are removed; OnDisable and OnDestroy also remove them.
 */
using Advance;
using Agenda.Operations;
using Agenda.Timing;
using Agenda.Views.OperationSelect;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Views;
using Agenda.Localization;

namespace Agenda.Views.RegionView
{
    public class RegionViewOperationItemShort : MonoBehaviour
    {
        private Operation _myOperation;

        #region Inspector Variables
        [Header("Hierarchy")]
        public OperationSelectItem OperationSelectItem;
        public Text State;
        public Slider Progress;
        public Button ResolveButton;
        public GameObject TickingOperationData;
        public GameObject ResolveParent;

        [Header("Texts")]
        public string PlanningTextKey = "operation.state.planning";
        public string ExecutionTextKey = "operation.state.execution";
        public string FinishedTextKey = "operation.state.finished";

        #endregion
        /// <summary>
        /// Together with _lastLanguageIndex, this lets Update rebuild the state text only when
        /// something changes; the -1 index forces the first rebuild.
        /// </summary>
        private OperationState _lastState;

        /// <summary>
        /// Set by the first Setup and never cleared, so the button handler is added once for the
        /// life of the component.
        /// </summary>
        private bool didSetup;
        private int _lastLanguageIndex = -1;

        public bool HasOperation
        {
            get { return _myOperation != null; }
        }

        /// <summary>
        /// Reads _myOperation directly, so callers check HasOperation first.
        /// </summary>
        public bool IsOperationFinished
        {
            get { return _myOperation.State == OperationState.Finished; }
        }
        void Update()
        {
            // No operation is bound until Setup runs.
            if (_myOperation == null)
            {
                return;
            }

            if (_lastLanguageIndex != Locale.Instance.CurrentLanguageIndex 
                || _lastState != _myOperation.State)
            {
                _lastState = _myOperation.State;
                _lastLanguageIndex = Locale.Instance.CurrentLanguageIndex;

                SetupOperationStateText();
            }

            if (TimeManager.Instance.TimeScale != Timing.TimeScale.Paused)
            {
                // Float division gives the fraction done, so 30 of 120 gives 0.25. The bar keeps
                // its value while time is paused.
                Progress.value = (float)_myOperation.CurrentDuration / (float)_myOperation.TotalDuration;
            }
        }

        void SetupOperationStateText()
        {
            // Any other state leaves the text unchanged.
            if (_myOperation.State == OperationState.Planning)
                State.text = Locale.Get(PlanningTextKey);
            else if (_myOperation.State == OperationState.Execution)
                State.text = Locale.Get(ExecutionTextKey);
            else if (_myOperation.State == OperationState.Finished)
                State.text = Locale.Get(FinishedTextKey);
        }

        /// <summary>
        /// Replaces the progress bar and state text with the resolve button once execution is over.
        /// </summary>
        void OnOperationExecutionEnd(Operation o)
        {
            Progress.gameObject.SetActive(false);
            State.enabled = false;
            ResolveButton.gameObject.SetActive(true);
            ResolveParent.SetActive(true);
        }

        /// <summary>
        /// OnDisable, OnDestroy and Setup call this, so a disabled entry stops receiving operation
        /// events until Setup adds the listeners again.
        /// </summary>
        void Unsubscribe()
        {
            if (_myOperation != null)
            {
                _myOperation.OnExecutionEnd.RemoveListener(OnOperationExecutionEnd);
                _myOperation.OnResolveEnd.RemoveListener(OnOperationResolveEnd);
            }
        }

        void OnDisable()
        {
            Unsubscribe();
        }

        void OnDestroy()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Returns the entry to its non-running look, with the running widgets hidden and the cost
        /// and description shown. It removes only the execution-end listener; OnOperationResolveEnd
        /// removes the resolve-end listener after calling it.
        /// </summary>
        public void OnDisableRunning()
        {
            ResolveButton.gameObject.SetActive(false);
            ResolveParent.SetActive(false);
            TickingOperationData.SetActive(false);
            if (_myOperation != null)
            {
                _myOperation.OnExecutionEnd.RemoveListener(OnOperationExecutionEnd);
            }

            OperationSelectItem.CostParent.SetActive(true);
            OperationSelectItem.CostTitle.enabled = true;
            OperationSelectItem.Description.enabled = true;
        }

        void OnOperationResolveEnd(Operation o, bool isSuccess)
        {
            OnDisableRunning();
            _myOperation.OnResolveEnd.RemoveListener(OnOperationResolveEnd);
        }

        public void Setup(Operation operation)
        {
            // The previous operation's listeners go first, so only the operation shown here can
            // change this entry, and repeated calls do not stack listeners.
            Unsubscribe();
            _myOperation = operation;
            operation.OnResolveEnd.AddListener(OnOperationResolveEnd);

            // The button handler is added only on the first Setup, so repeated calls do not stack
            // button handlers.
            if (!didSetup)
            {
                ResolveButton.onClick.AddListener(ResolveOperation);
            }

            didSetup = true;

            // Autoresolving operations skip the execution-end path, so they get no resolve button
            // from it.
            if (!operation.IsAutoresolving)
            {
                
                if (operation.State != OperationState.Finished)
                {
                    operation.OnExecutionEnd.AddListener(OnOperationExecutionEnd);
                }
                else
                {
                    OnOperationExecutionEnd(operation);
                }
            }

            TickingOperationData.SetActive(true);
            Progress.gameObject.SetActive(true);

            OperationSelectItem.CostParent.SetActive(false);
            OperationSelectItem.CostTitle.enabled = false;
            OperationSelectItem.Description.enabled = false;

            SetupOperationStateText();
            Progress.value = (float)_myOperation.CurrentDuration / (float)_myOperation.TotalDuration;

            // This check runs for autoresolving operations too, so a finished one still shows the
            // resolve controls.
            if (operation.IsFinished)
            {
                OnOperationExecutionEnd(operation);
            }
        }

        /// <summary>
        /// Bound to ResolveButton; opens the completion box for the operation currently shown.
        /// </summary>
        public void ResolveOperation()
        {
            Interface.Instance.OperationCompletedBox(_myOperation);
        }
    }
}
