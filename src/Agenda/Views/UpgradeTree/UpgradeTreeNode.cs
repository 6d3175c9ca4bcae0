using Agenda.Agency.Upgrades;
using Agenda.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.UpgradeTree
{
    /// <summary>
    /// One upgrade in the tree: name, level, price of the next level and whether it is locked.
    /// Clicking it selects it.
    /// </summary>
    public class UpgradeTreeNode : MonoBehaviour
    {
        public AgencyUpgrade Upgrade;
        public Button Button;
        public Text NameText;
        public Text LevelText;
        public Text CostText;
        public Text StateText;

        public string CostKey = "upgrade_tree.cost";
        public string MaxLevelKey = "upgrade_tree.max_level";
        public string LockedKey = "upgrade_tree.locked";

        public void Setup(AgencyUpgrade upgrade)
        {
            Upgrade = upgrade;
            // Named after the upgrade so each node can be told apart.
            gameObject.name = "Upgrade_" + upgrade.Identifier;
            Button.onClick.AddListener(() => UpgradeTree.Instance.Select(this));
            Refresh();
        }

        public void Refresh()
        {
            NameText.text = Upgrade.Name;
            LevelText.text = Upgrade.CurrentLevel + "/" + Upgrade.MaxLevel;
            // A maxed upgrade has no next price.
            CostText.text = Upgrade.CurrentLevel < Upgrade.MaxLevel ? Locale.Get(CostKey, Upgrade.CurrentCost) : Locale.Get(MaxLevelKey);
            StateText.text = Upgrade.IsUnlocked ? string.Empty : Locale.Get(LockedKey);
        }
    }
}
