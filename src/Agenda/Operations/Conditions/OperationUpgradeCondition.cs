/*
 * Passes when an agency upgrade with the given Identifier has reached at least MinLevel, and
 * otherwise names the upgrade and required level.
 */
using System;
using Agenda.Agency.Upgrades;
using Agenda.Localization;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations.Conditions
{
	[Serializable]
	public class OperationUpgradeCondition : OperationCondition
	{
		public static readonly string MessageKey = "operation.condition.upgrade";

		public string Identifier;
        public int MinLevel;

        public override string GetMessage(Region region)
		{
            // Matches by identifier alone, ignoring level; an unknown identifier yields empty text
            // while Check fails.
            AgencyUpgrade upgrade = AgencyUpgradeManager.Instance.Upgrades.Find(u => u.Identifier == Identifier);

		    if (upgrade == null)
			    return string.Empty;

            return Locale.Get(MessageKey, upgrade.Name, MinLevel);
		}
        
        public override bool Check(Region region)
        {
            // If several upgrades share the identifier, any one at MinLevel or above passes.
            AgencyUpgrade upgrade = AgencyUpgradeManager.Instance.Upgrades.Find(u => u.Identifier == Identifier && u.CurrentLevel >= MinLevel);

            return (upgrade != null);
        }
    }
}
