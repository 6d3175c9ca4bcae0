/*
 * Data for one possible result of an operation: a weight, per-aspect factors that lower that
 * weight by region power, and the effects Resolve applies. Outcomes that share an Identifier, from
 * the operation and from selected parameter options, are combined with the + operator into a new
 * outcome.
 */
using System;
using System.Collections.Generic;
using Advance.Unity.Utilities;
using Agenda.Agency;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Regions;
using UnityEngine;

namespace Agenda.Operations
{
    [Serializable]
    public class OperationOutcome
    {
        [Header("Outcome")]
        public string Identifier;

        public bool IsSuccess = true;
        public string Name { get { return Locale.Get(NameKey); } }
        public string Description { get { return Locale.Get(DescriptionKey); } }

        public string NameKey;
        public string DescriptionKey;

        public bool IsUsedInChangeCalculation;

        [Header("Chances")]
        public float Chance;

        /// <summary>
        /// Each factor multiplies the matching region aspect's power; the sum of these products is
        /// subtracted from 1, and the result scales Chance.
        /// </summary>
        public float ChanceByEconomyPower;
        public float ChanceByPoliticsPower;
        public float ChanceByMilitaryPower;
        public float ChanceBySciencePower;
        public float ChanceByMediaPower;

        [Header("Effects")]
        public RangeFloat ExposureAmount;
        public ResourceCost Reward;
        public int UpgradePointsGained;
        public bool OpenBranch;

        public List<AspectModifier> Modifiers = new List<AspectModifier>();

        [HideInInspector]
        public Operation Operation;

        [Header("Tags")]
        public List<string> AddingRegionTags = new List<string>();
        public List<string> RemovingRegionTags = new List<string>();

        /// <summary>
        /// Identifier and text keys come from a. Numbers are summed, modifier lists concatenated
        /// and flags combined with or, so a merge of a success and a failure counts as a success.
        /// </summary>
        public static OperationOutcome operator +(OperationOutcome a, OperationOutcome b)
        {
            // Two operation outcomes expected to be equal or partially equal.

            var result = new OperationOutcome();
            result.Identifier = a.Identifier;
            result.NameKey = a.NameKey;
            result.DescriptionKey = a.DescriptionKey;
            result.Chance = a.Chance + b.Chance;

            result.ExposureAmount = a.ExposureAmount + b.ExposureAmount;

            result.Reward = a.Reward + b.Reward;
            result.UpgradePointsGained = a.UpgradePointsGained + b.UpgradePointsGained;

            result.Modifiers.AddRange(a.Modifiers);
            result.Modifiers.AddRange(b.Modifiers);

            result.OpenBranch = a.OpenBranch || b.OpenBranch;
            result.IsSuccess = a.IsSuccess || b.IsSuccess;

            result.IsUsedInChangeCalculation = a.IsUsedInChangeCalculation ||
                                               b.IsUsedInChangeCalculation;

            // Tags are deduplicated, and a tag that is both added and removed cancels out.
            // Example: adding A and B while removing B and C leaves adding A and removing C.
            var tagsToBeAdded = new HashSet<string>();
            var tagsToBeRemoved = new HashSet<string>();

            var combinedAddingTags = new List<string>();
            combinedAddingTags.AddRange(a.AddingRegionTags);
            combinedAddingTags.AddRange(b.AddingRegionTags);

            var combinedRemovingTags = new List<string>();
            combinedRemovingTags.AddRange(a.RemovingRegionTags);
            combinedRemovingTags.AddRange(b.RemovingRegionTags);

            for (var loop = 0; loop < combinedAddingTags.Count; loop++)
            {
                var tag = combinedAddingTags[loop];
                if (tagsToBeAdded.Contains(tag))
                {
                    if (tagsToBeRemoved.Contains(tag))
                    {
                        tagsToBeAdded.Remove(tag);
                        tagsToBeRemoved.Remove(tag);
                    }
                }
                else
                    tagsToBeAdded.Add(tag);
            }

            for (var loop = 0; loop < combinedRemovingTags.Count; loop++)
            {
                var tag = combinedRemovingTags[loop];
                if (tagsToBeAdded.Contains(tag))
                {
                    if (tagsToBeAdded.Contains(tag))
                    {
                        tagsToBeAdded.Remove(tag);
                        tagsToBeRemoved.Remove(tag);
                    }
                }
                else
                    tagsToBeRemoved.Add(tag);
            }

            result.AddingRegionTags.AddRange(tagsToBeAdded);
            result.RemovingRegionTags.AddRange(tagsToBeRemoved);

            result.ChanceByEconomyPower = a.ChanceByEconomyPower + b.ChanceByEconomyPower;
            result.ChanceByMediaPower = a.ChanceByMediaPower + b.ChanceByMediaPower;
            result.ChanceByMilitaryPower = a.ChanceByMilitaryPower + b.ChanceByMilitaryPower;
            result.ChanceByPoliticsPower = a.ChanceByPoliticsPower + b.ChanceByPoliticsPower;
            result.ChanceBySciencePower = a.ChanceBySciencePower + b.ChanceBySciencePower;

            return result;
        }
    }
}
