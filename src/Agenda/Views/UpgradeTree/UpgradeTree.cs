using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Agency.Upgrades;
using UnityEngine;

namespace Agenda.Views.UpgradeTree
{
    /// <summary>
    /// The agency upgrades as nodes on the upgrade canvas, and which of them is selected. Lives in
    /// the scene from the start; the nodes are made the first time the upgrade view refreshes it,
    /// once the upgrade manager has collected its upgrades.
    /// </summary>
    public class UpgradeTree : MonoBehaviour
    {
        public static UpgradeTree Instance;

        public UpgradeTreeNode NodePrefab;

        /// <summary>
        /// Raised when the selection changes; null when nothing is selected.
        /// </summary>
        public SafeEvent<UpgradeTreeNode> SelectedChanged = new SafeEvent<UpgradeTreeNode>();

        public UpgradeTreeNode Selected { get; private set; }

        List<UpgradeTreeNode> _nodes = new List<UpgradeTreeNode>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Makes one node per upgrade on first use, then brings every node up to date.
        /// </summary>
        public void Refresh()
        {
            if (_nodes.Count == 0)
            {
                var upgrades = AgencyUpgradeManager.Instance.Upgrades;
                for (int i = 0; i < upgrades.Count; i++)
                {
                    var node = Instantiate(NodePrefab);
                    node.transform.SetParent(transform, false);
                    node.Setup(upgrades[i]);
                    _nodes.Add(node);
                }
            }

            for (int i = 0; i < _nodes.Count; i++)
            {
                _nodes[i].Refresh();
            }
        }

        public void Select(UpgradeTreeNode node)
        {
            if (Selected == node)
                return;

            Selected = node;
            SelectedChanged.Invoke(node);
        }

        public void Deselect()
        {
            Select(null);
        }
    }
}
