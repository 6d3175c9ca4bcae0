using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.OperationSelect
{
    /// <summary>
    /// Panel of the region view for the operation chosen in the list: its texts and image,
    /// durations, cost, chance and one item per parameter. The start button starts it through the
    /// OperationSelectScreen above, and is only interactable while the operation can be previewed
    /// and paid for.
    /// </summary>
    public class OperationSetupScreen : MonoBehaviour
    {
        public GameObject Panel;
        public Text NameText;
        public Text DescriptionText;
        public Image Image;
        public Image ImageOverlay;
        public Text PlanningDurationText;
        public Text ExecutionDurationText;
        public Text ChanceText;

        /// <summary>
        /// One per aspect, in AspectType order. A cost of zero hides its entry.
        /// </summary>
        public List<OperationSelectItemCost> Costs = new List<OperationSelectItemCost>();

        public RectTransform ParameterParent;
        public OperationSelectParameterItem ParameterItemPrefab;
        public Button StartOperationButton;

        public string PlanningDurationKey = "operation_setup.planning_duration";
        public string ExecutionDurationKey = "operation_setup.execution_duration";
        public string ChanceKey = "operation_setup.chance";

        /// <summary>
        /// Raised with the operation and whether it can be previewed.
        /// </summary>
        public SafeEvent<Operation, bool> OnSetupOperation = new SafeEvent<Operation, bool>();

        Operation _operation;
        bool _canBePreviewed;

        void Awake()
        {
            StartOperationButton.onClick.AddListener(GetComponentInParent<OperationSelectScreen>().StartOperation);
            // StartOperation needs an operation, so the button starts disabled.
            ClearOperationDisplay();
        }

        public void SetupOperation(Operation operation, bool canBePreviewed)
        {
            _operation = operation;
            _canBePreviewed = canBePreviewed;
            Panel.SetActive(true);

            NameText.text = operation.Name;
            DescriptionText.text = operation.Description;
            Image.sprite = operation.Image;
            ImageOverlay.color = OperationManager.Instance.ColorPerOperationImageBrightnessType[(int)operation.BackgroundImageBrightnessType];
            PlanningDurationText.text = Locale.Get(PlanningDurationKey, operation.PlanningDurationModified);
            ExecutionDurationText.text = Locale.Get(ExecutionDurationKey, operation.ExecutionDurationModified);

            ClearParameters();
            for (int i = 0; i < operation.Parameters.Count; i++)
            {
                var item = Instantiate(ParameterItemPrefab);
                item.gameObject.name = operation.Parameters[i].NameKey;
                item.transform.SetParent(ParameterParent, false);
                item.Setup(operation.Parameters[i]);
                item.ParameterChanged.AddListener(RefreshCostAndChance);
            }
            RefreshCostAndChance();

            OperationManager.Instance.OnOperationSelected.Invoke(operation);
            OnSetupOperation.Invoke(operation, canBePreviewed);
        }

        /// <summary>
        /// Cost and chance follow the selected parameter options.
        /// </summary>
        void RefreshCostAndChance()
        {
            var cost = _operation.TotalCost;
            for (int i = 0; i < Costs.Count; i++)
            {
                int value = Mathf.Abs(cost.AspectCostWithModifiers(AspectHelper.AspectTypes[i]));
                Costs[i].gameObject.SetActive(value != 0);
                Costs[i].Value.text = value.ToString();
            }

            ChanceText.text = Locale.Get(ChanceKey, Mathf.RoundToInt(_operation.CalculateChance() * 100f));
            StartOperationButton.interactable = _canBePreviewed && cost.CanPay();
        }

        public void ClearOperationDisplay()
        {
            _operation = null;
            ClearParameters();
            StartOperationButton.interactable = false;
            Panel.SetActive(false);
        }

        void ClearParameters()
        {
            for (int i = 0; i < ParameterParent.childCount; i++)
            {
                Destroy(ParameterParent.GetChild(i).gameObject);
            }
        }
    }
}
