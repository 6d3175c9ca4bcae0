using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
    /// <summary>
    /// A requirement for starting an operation in a region, placed as a component on the operation
    /// or its children. A failing hiding condition removes the operation from the list instead of
    /// only disabling it.
    /// </summary>
    public abstract class OperationCondition : MonoBehaviour
    {
        public bool IsHiding;

        public abstract bool Check(Region region);

        /// <summary>
        /// The text shown while Check fails.
        /// </summary>
        public abstract string GetMessage(Region region);
    }
}
