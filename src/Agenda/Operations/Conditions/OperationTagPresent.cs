/*
 * Passes a region only when it carries every listed tag; an empty list always passes.
 */
using System;
using System.Collections.Generic;
using Agenda.Localization;
using Agenda.Regions;

namespace Agenda.Operations.Conditions
{
    [Serializable]
    public class OperationTagPresent : OperationCondition
    {
        public static readonly string MessageKey = "operation.condition.tag_present";

        public List<string> Tags = new List<string>();

        /// <summary>
        /// The text does not name the missing tag and is returned even when the check passes.
        /// </summary>
        public override string GetMessage(Region region)
        {
            return Locale.Get(MessageKey);
        }

        public override bool Check(Region region)
        {
            for (int i = 0; i < Tags.Count; i++)
            {
                if (!region.HasTag(Tags[i]))
                    return false;
            }
            return true;
        }
    }
}
