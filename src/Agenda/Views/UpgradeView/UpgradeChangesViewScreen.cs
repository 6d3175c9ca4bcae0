using System.Collections;
using System.Collections.Generic;
using Agenda.Agency.Upgrades;
using Agenda.Aspects;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.UpgradeView
{
    /// <summary>
    /// Shows what the last upgrade purchase changed: the upgrade, its new level and every factor
    /// it moved, before and after. Kept for reuse like the upgrade view.
    /// </summary>
    public class UpgradeChangesViewScreen : InterfaceScreen
    {
        public Button OkButton;
        public Text NameText;
        public Text LevelText;
        public Text LevelDescriptionText;
        public Text ChangesText;

        public string LevelKey = "upgrade_changes.level";
        public string ChangeKey = "upgrade_changes.change";
        /// <summary>
        /// Followed by the lower-case AgencyUpgradeModifierType name (its text takes the aspect as
        /// {0}) or by "exposuregain".
        /// </summary>
        public string FactorKeyPrefix = "upgrade_changes.";

        public override void Awake()
        {
            base.Awake();
            OkButton.onClick.AddListener(Interface.Instance.Pop);
        }

        /// <summary>
        /// Every upgrade factor of the manager: per AgencyUpgradeModifierType in enum order, one
        /// value per aspect, then the exposure gain.
        /// </summary>
        public static List<float> CaptureFactors()
        {
            var manager = AgencyUpgradeManager.Instance;
            var factorsPerType = new[] { manager.OperationCostPerAspect, manager.OperationDurationPerAspect,
                manager.ResourceProductionPerAspect, manager.ResourceGainPerAspect, manager.InfluenceGainPerAspect,
                manager.PowerTrendGainPerAspect, manager.PowerGainPerAspect };

            var result = new List<float>();
            for (int i = 0; i < factorsPerType.Length; i++)
            {
                for (int j = 0; j < AspectHelper.AspectTypes.Count; j++)
                {
                    result.Add(factorsPerType[i][AspectHelper.AspectTypes[j]]);
                }
            }
            result.Add(manager.ExposureGain);
            return result;
        }

        /// <summary>
        /// Call after the level was raised, with the factors captured before.
        /// </summary>
        public void Setup(AgencyUpgrade upgrade, List<float> factorsBefore)
        {
            NameText.text = upgrade.Name;
            LevelText.text = Locale.Get(LevelKey, upgrade.CurrentLevel, upgrade.MaxLevel);
            LevelDescriptionText.text = upgrade.GetLevelDescription(upgrade.CurrentLevel - 1);

            var factorsAfter = CaptureFactors();
            var aspectCount = AspectHelper.AspectTypes.Count;
            var lines = new List<string>();
            for (int i = 0; i < factorsAfter.Count; i++)
            {
                if (Mathf.Approximately(factorsBefore[i], factorsAfter[i]))
                    continue;

                string factorName = i == factorsAfter.Count - 1
                    ? Locale.Get(FactorKeyPrefix + "exposuregain")
                    : Locale.Get(FactorKeyPrefix + (AgencyUpgradeModifierType)(i / aspectCount), AspectHelper.GetAspect(AspectHelper.AspectTypes[i % aspectCount]));
                lines.Add(Locale.Get(ChangeKey, factorName, Mathf.RoundToInt(factorsBefore[i] * 100f), Mathf.RoundToInt(factorsAfter[i] * 100f)));
            }
            ChangesText.text = string.Join("\n", lines.ToArray());
        }

        public override IEnumerator Close()
        {
            gameObject.SetActive(false);
            OnClose.Invoke(this);
            yield break;
        }
    }
}
