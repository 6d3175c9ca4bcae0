/*
 * Spawns the world-map popups tied to regions: operation markers at random points on a region's
 * surface, and aspect breakdown, rebellion and ally displays at a region's popup anchor. Each
 * spawn instantiates a prefab at a world position and hands its transform to
 * ResourcePopupManager.Instance for parenting. It then calls the popup's own setup method.
 * Operation markers are also kept in Activities while they exist, and their OnDestroying event
 * removes them again.
 */
using System.Collections.Generic;
using Advance.Unity.GoTweenExtension;
using Advance.Unity.UI.Theme;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Operations;
using Agenda.Regions;
using Agenda.Views;
using Agenda.Map;
using Agenda.Aspects;
using UnityEngine;

namespace Agenda.WorldActivity
{
    public class WorldActivityDisplayManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so callers must run after this component has awoken; a second instance
        /// overwrites it.
        /// </summary>
        public static WorldActivityDisplayManager Instance;

        public WorldMapOperationDisplay WorldMapOperationDisplayPrefab;
        public RegionBreakdownDisplay RegionBreakdownDisplayPrefab;
        public AllyStartDisplay AllyDisplayPrefab;
        public RegionRebellionDisplay RegionRebellionDisplayPrefab;

        public Transform PopupParent;

        /// <summary>
        /// Holds only live operation markers, because each one removes itself here when destroyed.
        /// </summary>
        public List<WorldMapOperationDisplay> Activities = new List<WorldMapOperationDisplay>();

        private void Awake()
        {
            Instance = this;
        }

        public void CreateActivityDisplay(Operation operation)
        {
            // Random point on the region's surface
            Vector3 pos = operation.Region.transform.TransformPoint(Utility.RandomMeshPointWeighted(operation.Region.MyMeshFilter.sharedMesh, operation.Region.SurfacePerStartingTriangleIndex, operation.Region.TotalSurface));
            // Rotates the point by -90 degrees about the X axis after it is already in world
            // space, so the pivot is the world origin rather than the region.
            pos = Quaternion.Euler(-90, 0, 0) * pos;

            WorldMapOperationDisplay activityDisplay = Instantiate(WorldMapOperationDisplayPrefab, pos, Quaternion.identity);
            
            ResourcePopupManager.Instance.ParentItem(activityDisplay.transform);
            
            Activities.Add(activityDisplay);

            // Registered before Setup, so a marker that destroys itself at any later point is
            // still dropped from the list.
            activityDisplay.OnDestroying.AddListener((t) =>
            {
                Activities.Remove(t);
            });

            activityDisplay.Setup(operation);

        }

        public RegionBreakdownDisplay SpawnBreakdownPrefab(Region region, AspectType type)
        {
            // Unity's overloaded null check also treats a destroyed anchor as missing, so the
            // central point is used in that case too.
            Vector3 position = region.BreakdownPopupLocation != null
                ? region.BreakdownPopupLocation.position
                : region.RegionCentralPoint.position;

            RegionBreakdownDisplay breakDown = Instantiate(RegionBreakdownDisplayPrefab, position, Quaternion.identity);

            ResourcePopupManager.Instance.ParentItem(breakDown.transform);

            breakDown.AddBreakdown(type);

            return breakDown;
        }

        public RegionRebellionDisplay SpawnRebellionPrefab(Region region)
        {

            // Uses the ally anchor, the same one SpawnAllyDisplay uses, with the region centre as
            // the fallback.
            Vector3 position = region.AllyPopupLocation != null
                ? region.AllyPopupLocation.position
                : region.RegionCentralPoint.position;

            RegionRebellionDisplay rebellion = Instantiate(RegionRebellionDisplayPrefab, position, Quaternion.identity);

            ResourcePopupManager.Instance.ParentItem(rebellion.transform);

            rebellion.Setup(region);
            return rebellion;
        }

        public AllyStartDisplay SpawnAllyDisplay(Region region, bool isAllyStart)
        {
            Vector3 position = region.AllyPopupLocation != null
                ? region.AllyPopupLocation.position
                : region.RegionCentralPoint.position;

            AllyStartDisplay ally = Instantiate(AllyDisplayPrefab, position, Quaternion.identity);

            ResourcePopupManager.Instance.ParentItem(ally.transform);

            ally.Setup(region, isAllyStart);

            return ally;
        }
    }
}
