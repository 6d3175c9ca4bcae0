using System;
using Agenda.Agency.Upgrades;
using Agenda.Operations;
using UnityEngine;

namespace Agenda.Aspects
{
    /// <summary>
    /// An amount of each agency resource: Money (Economy), Connections (Politics), Force (Military),
    /// Technology (Science) and Information (Media). Used as an operation's cost and as a reward.
    /// Upgrades and difficulty scale the raw amounts through ModifiedCost.
    /// </summary>
    [Serializable]
    public class ResourceCost
    {
        public int Money;
        public int Connections;
        public int Force;
        public int Technology;
        public int Information;

        public ResourceCost()
        {
        }

        public ResourceCost(ResourceCost other)
        {
            Money = other.Money;
            Connections = other.Connections;
            Force = other.Force;
            Technology = other.Technology;
            Information = other.Information;
        }

        public static ResourceCost operator +(ResourceCost a, ResourceCost b)
        {
            var result = new ResourceCost(a);
            result.Money += b.Money;
            result.Connections += b.Connections;
            result.Force += b.Force;
            result.Technology += b.Technology;
            result.Information += b.Information;
            return result;
        }

        int Get(AspectType aspect)
        {
            switch (aspect)
            {
                case AspectType.Economy: return Money;
                case AspectType.Politics: return Connections;
                case AspectType.Military: return Force;
                case AspectType.Science: return Technology;
                default: return Information;
            }
        }

        public void Add(AspectType aspect, int amount)
        {
            switch (aspect)
            {
                case AspectType.Economy: Money += amount; break;
                case AspectType.Politics: Connections += amount; break;
                case AspectType.Military: Force += amount; break;
                case AspectType.Science: Technology += amount; break;
                default: Information += amount; break;
            }
        }

        /// <summary>
        /// The raw amount times the upgrade factor of that kind, rounded. Operation costs are also
        /// scaled by the difficulty's cost factor. Kinds without a resource factor leave it as is.
        /// </summary>
        public int ModifiedCost(AspectType aspect, AgencyUpgradeModifierType type)
        {
            var factor = 1f;
            switch (type)
            {
                case AgencyUpgradeModifierType.OperationCost:
                    factor = AgencyUpgradeManager.Instance.GetOperationCostPerAspect(aspect) * OperationManager.Instance.OperationCostFactor;
                    break;
                case AgencyUpgradeModifierType.ResourceGain:
                    factor = AgencyUpgradeManager.Instance.GetResourceGainPerAspect(aspect);
                    break;
                case AgencyUpgradeModifierType.ResourceProduction:
                    factor = AgencyUpgradeManager.Instance.GetResourceProductionPerAspect(aspect);
                    break;
            }

            return Mathf.RoundToInt(Get(aspect) * factor);
        }

        public int AspectCostWithModifiers(AspectType aspect)
        {
            return ModifiedCost(aspect, AgencyUpgradeModifierType.OperationCost);
        }

        /// <summary>
        /// Costs count by magnitude, so an amount stored as -30 needs 30 of that resource.
        /// </summary>
        public bool CanPay()
        {
            for (var loop = 0; loop < AspectHelper.AspectTypes.Count; loop++)
            {
                var aspect = AspectHelper.AspectTypes[loop];
                if (Agency.Agency.Instance.GetResource(aspect) < Mathf.Abs(AspectCostWithModifiers(aspect)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Pays the modified amounts when type is OperationCost, otherwise gives them to the agency.
        /// </summary>
        public void Apply(AgencyUpgradeModifierType type)
        {
            for (var loop = 0; loop < AspectHelper.AspectTypes.Count; loop++)
            {
                var aspect = AspectHelper.AspectTypes[loop];
                var value = ModifiedCost(aspect, type);
                if (value == 0)
                    continue;

                if (type == AgencyUpgradeModifierType.OperationCost)
                    Agency.Agency.Instance.AddResource(aspect, -Mathf.Abs(value));
                else
                    Agency.Agency.Instance.AddResource(aspect, value);
            }
        }
    }
}
