using System;
using System.Collections.Generic;
using Agenda.Aspects;
using Agenda.Localization;

namespace Agenda.Operations
{
    /// <summary>
    /// One option of an operation parameter: its label, the cost it adds and the outcomes it adds
    /// to the roll.
    /// </summary>
    [Serializable]
    public class OperationParameterOption
    {
        public string ValueKey;

        public string Value { get { return Locale.Get(ValueKey); } }

        public ResourceCost Cost = new ResourceCost();

        public List<OperationOutcome> Outcomes = new List<OperationOutcome>();
    }
}
