using System;
using System.Collections.Generic;
using Agenda.Localization;
using UnityEngine;

namespace Agenda.Operations
{
    /// <summary>
    /// A choice the player makes when setting up an operation. The selected option adds its cost
    /// and its outcomes to the operation.
    /// </summary>
    [Serializable]
    public class OperationParameter
    {
        public string NameKey;
        public string DescriptionKey;

        public string Name { get { return Locale.Get(NameKey); } }
        public string Description { get { return Locale.Get(DescriptionKey); } }

        public List<OperationParameterOption> Options = new List<OperationParameterOption>();

        public int SelectedIndex;

        /// <summary>
        /// Null while SelectedIndex is outside Options.
        /// </summary>
        public OperationParameterOption SelectedOption
        {
            get
            {
                if (SelectedIndex < 0 || SelectedIndex >= Options.Count)
                    return null;

                return Options[SelectedIndex];
            }
        }

        /// <summary>
        /// Set by Operation.Awake.
        /// </summary>
        [HideInInspector]
        public Operation Operation;
    }
}
