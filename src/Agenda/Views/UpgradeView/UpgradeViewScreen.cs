/*
 * Runs the agency upgrade screen. Open turns the camera to the upgrades window, shows the upgrade
 * canvas and subscribes one redraw to the points, level, unlock and selection events. Show draws
 * the screen once, and Buy spends on the selected upgrade. Close removes the same listeners,
 * clears the selection and hands the camera back to the map.
 */
using System.Collections;
using Agenda.Agency.Upgrades;
using Agenda.Localization;
using Agenda.Map;
using Agenda.Map.Windows;
using Agenda.Views.UpgradeTree;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Views.UpgradeView
{
    /// <summary>
    /// Screen for buying agency upgrades. It turns the camera to the upgrades window and shows the
    /// upgrade tree canvas, the remaining points and the selected upgrade. Kept for reuse: Close
    /// deactivates it and Interface.UpgradeView activates it again.
    /// </summary>
    public class UpgradeViewScreen : InterfaceScreen
    {
        public Button BackButton;
        public Button BuyButton;
        public Text PointsText;
        public Text SelectedNameText;
        public Text SelectedDescriptionText;
        public Text SelectedLevelDescriptionText;

        /// <summary>
        /// Locale key that Locale.Get formats with the remaining upgrade points.
        /// </summary>
        public string PointsKey = "upgrade_view.points";

        public override void Awake()
        {
            base.Awake();
            BackButton.onClick.AddListener(Interface.Instance.Pop);
            BuyButton.onClick.AddListener(Buy);
        }

        /// <summary>
        /// Buys the next level of the selected upgrade and shows what it changed.
        /// </summary>
        void Buy()
        {
            // Selected is not null-checked here, because Refresh disables BuyButton whenever no
            // node is selected.
            var upgrade = UpgradeTree.UpgradeTree.Instance.Selected.Upgrade;
            // Must run before IncreaseLevel so the changes screen gets the values from before the
            // purchase; swapping the two lines would show no difference.
            var factorsBefore = UpgradeChangesViewScreen.CaptureFactors();
            AgencyUpgradeManager.Instance.IncreaseLevel(upgrade);
            Interface.Instance.UpgradeChangesView().Setup(upgrade, factorsBefore);
        }

        void Refresh()
        {
            UpgradeTree.UpgradeTree.Instance.Refresh();
            PointsText.text = Locale.Get(PointsKey, AgencyUpgradeManager.Instance.RemainingUpgradePoints);

            var node = UpgradeTree.UpgradeTree.Instance.Selected;
            // With no selection, after Deselect or before any click, every text becomes empty and
            // buying is disabled.
            var upgrade = node != null ? node.Upgrade : null;
            SelectedNameText.text = upgrade != null ? upgrade.Name : string.Empty;
            SelectedDescriptionText.text = upgrade != null ? upgrade.Description : string.Empty;
            // The description of the level that buying gives, like LevelCosts[CurrentLevel] is its price.
            SelectedLevelDescriptionText.text = upgrade != null && upgrade.CurrentLevel < upgrade.MaxLevel ? upgrade.GetLevelDescription(upgrade.CurrentLevel) : string.Empty;
            // Buying requires the upgrade to be unlocked and to pass CanIncreaseLevel.
            BuyButton.interactable = upgrade != null && upgrade.IsUnlocked && upgrade.CanIncreaseLevel();
        }

        /// <summary>
        /// The three handlers ignore their arguments and redraw the whole screen from current
        /// state.
        /// </summary>
        void OnPointsChanged(int oldValue, int newValue)
        {
            Refresh();
        }

        void OnUpgradeChanged(AgencyUpgrade upgrade)
        {
            Refresh();
        }

        void OnSelectedChanged(UpgradeTreeNode node)
        {
            Refresh();
        }

        public override IEnumerator Open()
        {
            WorldCamera.Instance.SwitchWindow(CameraWindowType.Upgrades);
            Interface.Instance.AgencyUpgradeCanvas.SetActive(true);

            var manager = AgencyUpgradeManager.Instance;
            manager.OnUpgradePointsChanged.AddListener(OnPointsChanged);
            manager.OnUpgradeIncreasedLevel.AddListener(OnUpgradeChanged);
            // Unlock events belong to each upgrade, so every one is subscribed separately; Close
            // walks the same list to remove them.
            for (int i = 0; i < manager.Upgrades.Count; i++)
            {
                manager.Upgrades[i].OnUpgradeUnlocked.AddListener(OnUpgradeChanged);
            }
            UpgradeTree.UpgradeTree.Instance.SelectedChanged.AddListener(OnSelectedChanged);

            OnOpen.Invoke(this);
            yield break;
        }

        public override IEnumerator Show()
        {
            // Open only wires the events, so this first Refresh is what fills the screen before
            // any event fires.
            Refresh();
            OnShow.Invoke(this);
            yield break;
        }

        public override IEnumerator Close()
        {
            // Clears the selection so the view starts with none selected the next time it opens.
            UpgradeTree.UpgradeTree.Instance.Deselect();

            var manager = AgencyUpgradeManager.Instance;
            manager.OnUpgradePointsChanged.RemoveListener(OnPointsChanged);
            manager.OnUpgradeIncreasedLevel.RemoveListener(OnUpgradeChanged);
            for (int i = 0; i < manager.Upgrades.Count; i++)
            {
                manager.Upgrades[i].OnUpgradeUnlocked.RemoveListener(OnUpgradeChanged);
            }
            UpgradeTree.UpgradeTree.Instance.SelectedChanged.RemoveListener(OnSelectedChanged);

            WorldCamera.Instance.SwitchWindow(CameraWindowType.Map);
            Interface.Instance.AgencyUpgradeCanvas.SetActive(false);
            // Deactivated before OnClose, so a listener that opens the view again keeps it active.
            gameObject.SetActive(false);
            OnClose.Invoke(this);
            yield break;
        }
    }
}
