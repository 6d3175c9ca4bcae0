/*
 * Shows one operation as a selectable card in the operation list. Setup binds the card to an
 * operation prefab and fills in the name, icon and per-resource cost badges. It makes sure the
 * prefab carries a resource condition priced at its total cost, then calls UpdateAvailability.
 * UpdateAvailability checks the selected map region against running operations, the operation's
 * conditions and the per-region limit, then picks the description text and overlay and sets
 * CanBePreviewed. The pointer handlers read CanBePreviewed to choose a sound, so they reflect the
 * last availability check.
 */
using Advance.Utilities;
using UnityEngine;
using Agenda.Operations;
using Agenda.Map;
using Agenda.Operations.Conditions;
using Agenda.Sound;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Agency;
using UnityEngine.UI;

namespace Agenda.Views.OperationSelect
{
    public class OperationSelectItem : MonoBehaviour
    {
        [Header("Hierarchy")]
        public Image Icon;
        public Image Background;
        /// <summary>
        /// Shown only when the region limit is reached or the same operation is already running;
        /// failing conditions alone leave it hidden.
        /// </summary>
        public Image DisabledOverlayImage;
        public Color DisabledOverlayColorConditions;
        public Color DisabledOverlayColorExecuting;
        public Text Title;
        public Text Description;
        public GameObject CostParent;
        public Text CostTitle;

        public OperationSelectItemCost MoneyCost;
        public OperationSelectItemCost ConnectionCost;
        public OperationSelectItemCost ForceCost;
        public OperationSelectItemCost TechnologyCost;
        public OperationSelectItemCost InformationCost;
        public Button SelectButton;

        [Header("Setup")]
        public bool CanBePreviewed;
        /// <summary>
        /// Localization key passed to Locale.Get when this operation is already running in the
        /// selected region.
        /// </summary>
        public string OperationAlreadyExecutingKey = "operation_select_item.already_executing";
        private Operation _myOperationPrefab;

        public Operation MyOperationPrefab
        {
            get
            {
                return _myOperationPrefab;
            }
        }

        [Header("Mask")]
        public Advance.Utilities.ShowableElement.ShowableElementPositionUI ShowableElement;

        public bool CanBeStarted;

        public void PointerEnter()
        {
            if (CanBePreviewed)
            {
                SoundBridge.Instance.PlayOperationEnabledMouseOver();
            }
            else
            {
                SoundBridge.Instance.PlayOperationDisabledMouseOver();
            }
        }

        /// <summary>
        /// Only a blocked card reacts here, with the unable-to-start sound; a click on an available
        /// card plays nothing from this method.
        /// </summary>
        public void PointerClick()
        {
            if (!CanBePreviewed)
            {
                SoundBridge.Instance.PlayOperationUnableToStart();
            }
        }

        /// <summary>
        /// Must run before UpdateAvailability, which reads the operation stored here.
        /// </summary>
        public void Setup(Operation operationPrefab)
        {
            _myOperationPrefab = operationPrefab;
            Title.text = operationPrefab.Name;
            Icon.sprite = operationPrefab.Icon;

            //Check if any resource condition is already there
            bool resourceFound = false;
            // Only the first resource condition found gets its cost overwritten with TotalCost,
            // and the loop stops there.
            for (int i = 0; i < operationPrefab.Conditions.Count; ++i)
            {
                if (operationPrefab.Conditions[i] is OperationResourceCondition)
                {
                    resourceFound = true;
                    (operationPrefab.Conditions[i] as OperationResourceCondition).Cost = operationPrefab.TotalCost;
                    break;
                }
            }

            //Automatically add a default one with the resource cost if not there
            if (!resourceFound)
            {
                // Appends to the prefab's own condition list, so a later Setup on the same prefab
                // finds this entry in the loop above and updates it instead of adding a second
                // one.
                operationPrefab.Conditions.Add(new OperationResourceCondition()
                {
                    Cost = operationPrefab.TotalCost
                });
            }

            // Each badge is hidden when its base cost field is zero. Otherwise it shows the
            // absolute modified cost of the matching aspect: money to Economy, connections to
            // Politics, force to Military, technology to Science, information to Media. A modified
            // cost of -3 displays as 3. A badge hidden here is never reactivated by this method.
            if (operationPrefab.Cost.Money == 0)
            {
                MoneyCost.gameObject.SetActive(false);
            }
            else
            {
                MoneyCost.Value.text = Mathf.Abs(operationPrefab.Cost.AspectCostWithModifiers(AspectType.Economy)).ToString();
            }

            if (operationPrefab.Cost.Connections == 0)
            {
                ConnectionCost.gameObject.SetActive(false);
            }
            else
            {
                ConnectionCost.Value.text = Mathf.Abs(operationPrefab.Cost.AspectCostWithModifiers(AspectType.Politics)).ToString();
            }

            if (operationPrefab.Cost.Force == 0)
            {
                ForceCost.gameObject.SetActive(false);
            }
            else
            {
                ForceCost.Value.text = Mathf.Abs(operationPrefab.Cost.AspectCostWithModifiers(AspectType.Military)).ToString();
            }

            if (operationPrefab.Cost.Technology == 0)
            {
                TechnologyCost.gameObject.SetActive(false);
            }
            else
            {
                TechnologyCost.Value.text = Mathf.Abs(operationPrefab.Cost.AspectCostWithModifiers(AspectType.Science)).ToString();
            }

            if (operationPrefab.Cost.Information == 0)
            {
                InformationCost.gameObject.SetActive(false);
            }
            else
            {
                InformationCost.Value.text = Mathf.Abs(operationPrefab.Cost.AspectCostWithModifiers(AspectType.Media)).ToString();
            }

            UpdateAvailability();
        }

        public void UpdateAvailability()
        {
            // Without a selected region nothing is updated, so the text, overlay and
            // CanBePreviewed keep their previous values.
            if (WorldMap.Instance.SelectedRegion == null)
            {
                return;
            }

            Operation operation = _myOperationPrefab;

            // Default text that the checks below may replace; a failed condition's message
            // overwrites the already-running message because it is written later.
            Description.text = operation.ShortDescription;

            bool operationExecutingSameType = false;
            if (OperationManager.Instance.IsOperationExecutingInRegion(operation, WorldMap.Instance.SelectedRegion))
            {
                Description.text = Locale.Get(OperationAlreadyExecutingKey);
                operationExecutingSameType = true;
            }

            bool conditionsDisabled = false;
            // Stops at the first condition that fails for the region, so only that message is
            // shown.
            for (int i = 0; i < operation.Conditions.Count; ++i)
            {
                OperationCondition condition = operation.Conditions[i];
                if (!condition.Check(WorldMap.Instance.SelectedRegion))
                {
                    Description.text = condition.GetMessage(WorldMap.Instance.SelectedRegion);
                    conditionsDisabled = true;
                    break;
                }
            }

            bool maximumActiveOperationsReached = false;
            // Reached once the region's count of operations equals the agency limit; for example,
            // a limit of 2 with 2 operations running blocks a third.
            if (OperationManager.Instance.GetOperationsInRegion(WorldMap.Instance.SelectedRegion).Count >= Agency.Agency.Instance.MaximumActiveOperationsPerRegion)
            {
                maximumActiveOperationsReached = true;
            }

            // When only the limit is reached, no message replaces the short description set above.
            if (!maximumActiveOperationsReached && !conditionsDisabled && !operationExecutingSameType)
            {
                Description.text = operation.ShortDescription;
            }

            //Update the disabled overlay
            if (maximumActiveOperationsReached || operationExecutingSameType)
            {
                DisabledOverlayImage.gameObject.SetActive(true);
                // Already running takes precedence for the color; the conditions color is used
                // only when the region limit is the sole block.
                if (operationExecutingSameType)
                {
                    DisabledOverlayImage.color = DisabledOverlayColorExecuting;
                }
                else
                {
                    DisabledOverlayImage.color = DisabledOverlayColorConditions;
                }
            }
            else
            {
                DisabledOverlayImage.gameObject.SetActive(false);
            }

            CanBePreviewed = !maximumActiveOperationsReached && !operationExecutingSameType && !conditionsDisabled;
        }
    }
}
