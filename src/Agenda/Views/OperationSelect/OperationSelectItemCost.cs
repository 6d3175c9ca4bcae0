/*
 * Holds the text that shows one resource cost on an operation card.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.OperationSelect
{
    public class OperationSelectItemCost : MonoBehaviour
    {
        public Text Value;
    }
}
