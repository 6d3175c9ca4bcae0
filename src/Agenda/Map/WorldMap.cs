using System.Collections.Generic;
using UnityEngine;
using Agenda.Regions;

namespace Agenda.Map
{
    /// <summary>
    /// The regions of the world and how they are coloured. Regions keep a stable order, as saves
    /// index it.
    /// </summary>
    public class WorldMap : MonoBehaviour
    {
        public static WorldMap Instance;

        public List<Region> Regions = new List<Region>();

        [Header("Colors")]
        public RegionColor BranchRegionColor = new RegionColor();
        public RegionColor VisibleRegionColor = new RegionColor();
        public RegionColor InvisibleRegionColor = new RegionColor();
        public RegionColor SelectedRegionColor = new RegionColor();
        public RegionColor OtherRegionColor = new RegionColor();

        [Header("Background")]
        public Color BackgroundInnerColor = Color.white;
        public Color BackgroundOuterColor = Color.white;
        /// <summary>
        /// Optional background whose material gets the colours as _InnerColor and _OuterColor.
        /// </summary>
        public Renderer Background;

        /// <summary>
        /// Set by overlays that colour the regions themselves; UpdateRegionColors then does nothing.
        /// </summary>
        public bool IsRegionColoringCustom;

        private Region _selectedRegion;

        /// <summary>
        /// The region shown in the region view, or null. A change recolours the map.
        /// </summary>
        public Region SelectedRegion
        {
            get { return _selectedRegion; }
            set
            {
                if (_selectedRegion != value)
                {
                    _selectedRegion = value;
                    UpdateRegionColors();
                }
            }
        }

        void Awake()
        {
            Instance = this;
            foreach (Region region in Regions)
            {
                region.OnBranchOpened.AddListener(OnBranchChanged);
                region.OnBranchClosed.AddListener(OnBranchChanged);
            }
        }

        void Start()
        {
            UpdateRegionColorsInstant();
        }

        private void OnBranchChanged(Region region)
        {
            UpdateRegionColors();
        }

        #region Colors
        public void UpdateRegionColors()
        {
            UpdateRegionColors(false);
        }

        public void UpdateRegionColorsInstant()
        {
            UpdateRegionColors(true);
        }

        /// <summary>
        /// While a region is selected it gets SelectedRegionColor and the rest OtherRegionColor;
        /// otherwise branch, visible and invisible regions get their colours.
        /// </summary>
        private void UpdateRegionColors(bool instant)
        {
            if (IsRegionColoringCustom)
            {
                return;
            }
            List<Region> visible = GetVisibleRegions();
            foreach (Region region in Regions)
            {
                RegionColor color;
                if (SelectedRegion != null)
                {
                    color = region == SelectedRegion ? SelectedRegionColor : OtherRegionColor;
                }
                else if (region.Branch)
                {
                    color = BranchRegionColor;
                }
                else
                {
                    color = visible.Contains(region) ? VisibleRegionColor : InvisibleRegionColor;
                }
                region.SetColor(color, instant);
            }
            if (Background != null)
            {
                Background.sharedMaterial.SetVector("_InnerColor", new Vector4(BackgroundInnerColor.r, BackgroundInnerColor.g, BackgroundInnerColor.b, BackgroundInnerColor.a));
                Background.sharedMaterial.SetVector("_OuterColor", new Vector4(BackgroundOuterColor.r, BackgroundOuterColor.g, BackgroundOuterColor.b, BackgroundOuterColor.a));
            }
        }
        #endregion

        #region Queries
        public Region GetRegion(RegionName name)
        {
            return Regions.Find(r => r.Name == name);
        }

        public List<Region> GetRegionsWithBranches()
        {
            return Regions.FindAll(r => r.Branch);
        }

        /// <summary>
        /// Branch regions and their neighbours, each once, in Regions order.
        /// </summary>
        public List<Region> GetRegionsWithBranchesAndNeighbours()
        {
            return Regions.FindAll(r => r.Branch || r.NeighborRegions.Exists(n => n.Branch));
        }

        /// <summary>
        /// The regions the player can see and click: those with a branch and their neighbours.
        /// </summary>
        public List<Region> GetVisibleRegions()
        {
            return GetRegionsWithBranchesAndNeighbours();
        }

        /// <summary>
        /// A random region with at least one airport, or null if there is none.
        /// </summary>
        public Region GetRandomRegionWithAirports()
        {
            List<Region> regions = Regions.FindAll(r => r.AirportParent != null && r.AirportParent.transform.childCount > 0);
            return regions.Count == 0 ? null : regions[Random.Range(0, regions.Count)];
        }

        /// <summary>
        /// The region whose mesh, as rendered, covers the point in the x/y plane (z is ignored),
        /// or null.
        /// </summary>
        public Region GetRegionAtWorldPosition(Vector3 worldPosition)
        {
            foreach (Region region in Regions)
            {
                MeshFilter filter = region.MyMeshFilter;
                Vector3[] vertices = filter.sharedMesh.vertices;
                int[] triangles = filter.sharedMesh.triangles;
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    Vector3 a = filter.transform.TransformPoint(vertices[triangles[i]]);
                    Vector3 b = filter.transform.TransformPoint(vertices[triangles[i + 1]]);
                    Vector3 c = filter.transform.TransformPoint(vertices[triangles[i + 2]]);
                    if (IsInTriangle(worldPosition, a, b, c))
                    {
                        return region;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when p lies inside or on the edge of the triangle abc, both projected on x/y. A
        /// triangle with no area on x/y contains nothing.
        /// </summary>
        private static bool IsInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            if ((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y) == 0f)
            {
                return false;
            }
            float d1 = (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
            float d2 = (p.x - c.x) * (b.y - c.y) - (b.x - c.x) * (p.y - c.y);
            float d3 = (p.x - a.x) * (c.y - a.y) - (c.x - a.x) * (p.y - a.y);
            bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNegative && hasPositive);
        }
        #endregion
    }
}
