/*
 * Builds the world half of the gameplay scene in code. BuildWorld creates the camera with three
 * camera windows, then the world map with twelve regions from RegionSpecs, linked both ways by the
 * Neighbours pairs. It then adds the simulation and its managers, a world-space canvas for
 * markers, the popups, props, map overlays, feed, music, cheats and the rebellion box. The map is
 * built before the simulation because warfare lines are parented to it, and its colour sets are
 * later copied into the branches overlay. Static helpers derive localisation keys from names and
 * lay out quads and anchor points in map units, while prefabs go under the prefabs parent and
 * managers under managers.
 */
using System.Collections.Generic;
using Advance.Unity.GoTweenExtension;
using Advance.Unity.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Ally;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Map.Props;
using Agenda.Map.Windows;
using Agenda.MapOverlay;
using Agenda.Rebellion;
using Agenda.Regions;
using Agenda.Simulation;
using Agenda.Simulation.Breakdown;
using Agenda.Simulation.Setup;
using Agenda.Views;
using Agenda.Views.WorldView;
using Agenda.Warfare;
using Agenda.WorldActivity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// The world: the camera and its windows, the twelve regions with their data, the simulation and
    /// its managers (allies, warfare, rebellion, breakdown, tags), the map's overlays, markers and
    /// props, the feed, the music by exposure and the cheats.
    /// </summary>
    public partial class GameplayScene
    {
        /// <summary>The region tag templates; other parts add the tags their data uses to RegionTags.</summary>
        RegionTagManager regionTags;

        /// <summary>
        /// The regions in RegionName order: area in map units (x/y), profiles, starting power per aspect
        /// (RegionStartingValueRange, AspectType order) and airport points.
        /// </summary>
        static readonly (RegionName Name, Rect Area, AspectType[] Profiles, int[] Power, Vector2[] Airports)[] RegionSpecs =
        {
            (RegionName.NorthAmerica, new Rect(-17f, 2f, 9f, 6f), new[] { AspectType.Economy, AspectType.Media }, new[] { 4, 3, 4, 4, 4 }, new[] { new Vector2(-14f, 4f), new Vector2(-10f, 6f) }),
            (RegionName.CentralAmerica, new Rect(-14f, -1f, 5f, 3f), new[] { AspectType.Politics }, new[] { 1, 1, 1, 0, 1 }, new Vector2[0]),
            (RegionName.SouthAmerica, new Rect(-12f, -8f, 6f, 7f), new[] { AspectType.Politics, AspectType.Media }, new[] { 2, 1, 1, 1, 2 }, new[] { new Vector2(-9f, -5f) }),
            (RegionName.WesternEurope, new Rect(-3f, 2f, 4f, 4f), new[] { AspectType.Politics, AspectType.Media }, new[] { 4, 4, 2, 3, 3 }, new[] { new Vector2(-1f, 4f) }),
            (RegionName.EasternEurope, new Rect(1f, 2f, 3f, 4f), new[] { AspectType.Military }, new[] { 2, 2, 1, 2, 1 }, new Vector2[0]),
            (RegionName.Russia, new Rect(4f, 4f, 12f, 4f), new[] { AspectType.Military, AspectType.Science }, new[] { 2, 3, 4, 3, 2 }, new Vector2[0]),
            (RegionName.MiddleEast, new Rect(2f, -1f, 5f, 3f), new[] { AspectType.Economy }, new[] { 3, 2, 3, 1, 1 }, new Vector2[0]),
            (RegionName.Africa, new Rect(-3f, -7f, 5f, 9f), new[] { AspectType.Politics }, new[] { 1, 1, 1, 0, 1 }, new Vector2[0]),
            (RegionName.SouthAsia, new Rect(7f, -2f, 4f, 5f), new[] { AspectType.Science }, new[] { 2, 2, 3, 2, 2 }, new Vector2[0]),
            (RegionName.EastAsia, new Rect(11f, 0f, 5f, 4f), new[] { AspectType.Science, AspectType.Economy }, new[] { 4, 3, 3, 4, 3 }, new[] { new Vector2(13.5f, 2f) }),
            (RegionName.SoutheastAsia, new Rect(11f, -4f, 4f, 4f), new[] { AspectType.Economy }, new[] { 2, 1, 1, 2, 2 }, new Vector2[0]),
            (RegionName.Oceania, new Rect(12f, -9f, 5f, 4f), new[] { AspectType.Media }, new[] { 3, 2, 1, 3, 3 }, new[] { new Vector2(14.5f, -7f) }),
        };

        /// <summary>
        /// Each pair is listed once, and BuildMap adds the link in both directions. North America,
        /// for example, ends with Central America, Western Europe and Russia as neighbours. The
        /// sixteen rows are counted through GetLength(0).
        /// </summary>
        static readonly RegionName[,] Neighbours =
        {
            { RegionName.NorthAmerica, RegionName.CentralAmerica }, { RegionName.NorthAmerica, RegionName.WesternEurope },
            { RegionName.NorthAmerica, RegionName.Russia }, { RegionName.CentralAmerica, RegionName.SouthAmerica },
            { RegionName.SouthAmerica, RegionName.Africa }, { RegionName.WesternEurope, RegionName.EasternEurope },
            { RegionName.WesternEurope, RegionName.Africa }, { RegionName.EasternEurope, RegionName.Russia },
            { RegionName.EasternEurope, RegionName.MiddleEast }, { RegionName.Russia, RegionName.EastAsia },
            { RegionName.MiddleEast, RegionName.Africa }, { RegionName.MiddleEast, RegionName.SouthAsia },
            { RegionName.SouthAsia, RegionName.EastAsia }, { RegionName.SouthAsia, RegionName.SoutheastAsia },
            { RegionName.EastAsia, RegionName.SoutheastAsia }, { RegionName.SoutheastAsia, RegionName.Oceania },
        };

        /// <summary>
        /// The order of steps matters. The camera must exist for the world canvas, the map for the
        /// simulation's warfare-line parent and for the overlays' colours, and the display manager
        /// for the markers.
        /// </summary>
        partial void BuildWorld()
        {
            Camera camera = BuildCamera(out WorldCamera worldCamera);
            WorldMap map = BuildMap();
            BuildSimulation(map);

            // Markers, popups and floating texts live on a world-space canvas seen through the camera.
            Canvas worldCanvas = SceneKit.Obj("Canvas_WorldActivity").AddComponent<Canvas>();
            worldCanvas.renderMode = RenderMode.WorldSpace;
            worldCanvas.worldCamera = camera;
            RectTransform canvasRect = (RectTransform)worldCanvas.transform;
            // 4000 by 2400 canvas units at a scale of 0.01 cover 40 by 24 world units, just inside
            // the camera's 44 by 26 bounds.
            canvasRect.sizeDelta = new Vector2(4000f, 2400f);
            canvasRect.localScale = Vector3.one * 0.01f;
            worldCanvas.gameObject.AddComponent<GraphicRaycaster>();
            // CameraAssign is given this canvas; the canvas's worldCamera is also set directly
            // above.
            worldCanvas.gameObject.AddComponent<CameraAssign>().Canvas = worldCanvas;
            WorldActivityDisplayManager displays = worldCanvas.gameObject.AddComponent<WorldActivityDisplayManager>();
            // The popup parent is stretched over the whole canvas.
            displays.PopupParent = SceneKit.Stretch("Popups", canvasRect);
            BuildMarkers(displays);

            // GetComponentInParent searches ui's own object first, then its parents, for the
            // GraphicRaycaster the camera keeps in uncanvasedPrefabsRaycaster.
            worldCamera.uncanvasedPrefabsRaycaster = ui.GetComponentInParent<GraphicRaycaster>();

            BuildPopups();
            BuildProps();
            BuildMapOverlays(map);
            BuildFeedAndMusic();
            BuildCheats();
            // The rebellion box is a plain 600 by 360 MessageBox prefab with nothing added.
            ui.RebellionMessageBoxPrefab = MessageBoxPrefab<MessageBox>("RebellionBox", new Vector2(600f, 360f)).gameObject;
        }

        #region Camera and map
        /// <summary>
        /// The camera starts at z -20, the same value as the Map window's starting zoom and the
        /// bottom of its zoom range.
        /// </summary>
        Camera BuildCamera(out WorldCamera worldCamera)
        {
            GameObject go = SceneKit.Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -20f);
            Camera camera = go.AddComponent<Camera>();
            camera.fieldOfView = 60f;
            worldCamera = go.AddComponent<WorldCamera>();
            worldCamera.UseZoomAsPosition = true;
            worldCamera.ControlEnabled = true;
            worldCamera.CanExplodeAirplanes = true;
            worldCamera.AirplaneClickRadius = 0.8f;
            worldCamera.KeyboardMoveFactor = 60f;
            worldCamera.MouseWheelZoomFactor = 100f;
            worldCamera.KeyboardZoomFactor = 10f;
            worldCamera.TouchZoomFactor = 10f;
            worldCamera.TouchPanScale = 1f;
            worldCamera.ZoomSmoothing = 5f;
            worldCamera.PositionSmoothing = 5f;
            // All three windows share the bounds from (-22, -13) to (22, 13) and differ only in
            // zoom. Map starts at -20 within -20 to -5, RegionView at -10 within -14 to -6, and
            // Upgrades at -16 within -20 to -10.
            Rect bounds = new Rect(-22f, -13f, 44f, 26f);
            worldCamera.Windows = new List<CameraWindow>
            {
                Window(CameraWindowType.Map, bounds, -20f, -20f, -5f),
                Window(CameraWindowType.RegionView, bounds, -10f, -14f, -6f),
                Window(CameraWindowType.Upgrades, bounds, -16f, -20f, -10f),
            };
            return camera;
        }

        /// <summary>
        /// Every window starts at the origin and has the same PanScaleByZoomRange of 1 to 0.3.
        /// </summary>
        static CameraWindow Window(CameraWindowType type, Rect bounds, float zoom, float zoomMin, float zoomMax)
        {
            return new CameraWindow
            {
                Type = type, WorldBounds = bounds, WorldStartingPosition = Vector2.zero, StartingZoom = zoom,
                ZoomRange = new RangeFloat(zoomMin, zoomMax), PanScaleByZoomRange = new RangeFloat(1f, 0.3f)
            };
        }

        /// <summary>
        /// Five colour sets are filled through Set, each getting a border and the shared orange
        /// breakdown colour; the two background colours are set directly.
        /// </summary>
        WorldMap BuildMap()
        {
            WorldMap map = SceneKit.Add<WorldMap>("WorldMap");
            Set(map.BranchRegionColor, new Color(0.2f, 0.6f, 0.3f));
            Set(map.VisibleRegionColor, new Color(0.55f, 0.55f, 0.6f));
            Set(map.InvisibleRegionColor, new Color(0.25f, 0.25f, 0.3f));
            Set(map.SelectedRegionColor, new Color(0.9f, 0.75f, 0.2f));
            Set(map.OtherRegionColor, new Color(0.2f, 0.2f, 0.22f));
            map.BackgroundInnerColor = new Color(0.1f, 0.15f, 0.25f);
            map.BackgroundOuterColor = new Color(0.02f, 0.03f, 0.06f);

            // The 60 by 36 background from (-30, -18) reaches past every region's area. Pushed to
            // z 0.5, it lies behind the regions at z 0 as seen from the camera at z -20 looking
            // along +z.
            MeshRenderer background = Quad("MapBackground", map.transform, new Rect(-30f, -18f, 60f, 36f), new Color(0.05f, 0.08f, 0.15f));
            background.transform.localPosition = new Vector3(0f, 0f, 0.5f);
            background.gameObject.AddComponent<MapBackground>();
            map.Background = background;

            // Regions are added in RegionSpecs order, so map.Regions[i] is the region listed i-th.
            foreach (var spec in RegionSpecs)
            {
                map.Regions.Add(BuildRegion(map.transform, spec.Name, spec.Area, spec.Profiles, spec.Power, spec.Airports));
            }
            for (int i = 0; i < Neighbours.GetLength(0); i++)
            {
                // The cast uses a RegionName as a list index. It picks the right region only while
                // RegionSpecs lists the names in enum order starting from value 0.
                Region a = map.Regions[(int)Neighbours[i, 0]], b = map.Regions[(int)Neighbours[i, 1]];
                // Adding to both lists makes each link two-way, so a pair needs listing only once.
                a.NeighborRegions.Add(b);
                b.NeighborRegions.Add(a);
            }
            return map;
        }

        /// <summary>
        /// For RegionName.NorthAmerica the key base is region.north_america, giving
        /// region.north_america.name, .tagline and .description, while the object keeps the plain
        /// enum name. profiles must hold at least one aspect for the first ally condition, and
        /// every spec lists one or two.
        /// </summary>
        static Region BuildRegion(Transform parent, RegionName name, Rect area, AspectType[] profiles, int[] power, Vector2[] airports)
        {
            string key = "region." + SnakeCase(name.ToString());
            Region region = SceneKit.Add<Region>(name.ToString(), parent);
            region.Name = name;
            region.FriendlyNameKey = key + ".name";
            region.TaglineKey = key + ".tagline";
            region.DescriptionKey = key + ".description";
            region.Profiles = new List<AspectType>(profiles);
            region.Color = new Color(0.25f, 0.25f, 0.3f);
            region.ColorSmoothing = 5f;
            region.WarfareColor = new Color(0.85f, 0.1f, 0.1f);
            region.BreakdownColor = new Color(0.9f, 0.45f, 0.1f);
            region.Mesh = Quad("Mesh", region.transform, area, region.Color);
            // Rect.center is a Vector2 and widens to z 0. For North America's area (-17, 2, 9, 6)
            // the centre is (-12.5, 5). That puts the ally popup at (-11.6, 5.7), the breakdown
            // popup at (-13.4, 5.7) and the warfare popup at (-12.5, 4.5).
            Vector3 centre = area.center;
            // Point sets world positions, so these anchors keep map coordinates whatever the
            // region object's own transform.
            region.RegionCentralPoint = Point("CentralPoint", region.transform, centre);
            region.OperationSpawnPointParent = Point("OperationSpawnPoint", region.transform, centre).gameObject;
            region.AllyPopupLocation = Point("AllyPopup", region.transform, centre + new Vector3(0.9f, 0.7f, 0f));
            region.BreakdownPopupLocation = Point("BreakdownPopup", region.transform, centre + new Vector3(-0.9f, 0.7f, 0f));
            region.WarfarePopupLocation = Point("WarfarePopup", region.transform, centre + new Vector3(0f, -0.5f, 0f));
            // Five regions list airports, six points in all; the others leave AirportParent unset.
            if (airports.Length > 0)
            {
                region.AirportParent = SceneKit.Obj("Airports", region.transform);
                foreach (Vector2 airport in airports)
                {
                    Point("Airport", region.AirportParent.transform, airport);
                }
            }
            // The override view is centred 2 units right of the area's centre, which is (-10.5, 5)
            // for North America. Its zoom of -10 equals RegionView's starting zoom.
            region.WorldMapOverrideOffset = area.center + new Vector2(2f, 0f);
            region.WorldMapOverrideZoom = -10f;
            // Allies need influence in the region's first profile aspect and some political power;
            // wars need a gap in military power between the neighbours.
            region.AllyConditions.Add(new AllyCondition { AspectType = profiles[0], MinValue = 0.3f, IsPower = false });
            region.AllyConditions.Add(new AllyCondition { AspectType = AspectType.Politics, MinValue = 0.15f, IsPower = true });
            region.WarfareConditions.Add(new WarfareCondition { AspectType = AspectType.Military, PowerDifference = 0.3f });

            // power is read by index in AspectType order, Economy through Media, and each int is
            // cast straight to the enum. North America's {4, 3, 4, 4, 4} gives Politics 3 and
            // every other aspect 4.
            RegionStartingValues start = region.gameObject.AddComponent<RegionStartingValues>();
            start.EconomyPower = (RegionStartingValueRange)power[0];
            start.PoliticsPower = (RegionStartingValueRange)power[1];
            start.MilitaryPower = (RegionStartingValueRange)power[2];
            start.SciencePower = (RegionStartingValueRange)power[3];
            start.MediaPower = (RegionStartingValueRange)power[4];
            return region;
        }

        /// <summary>
        /// Puts an underscore before each capital except a leading one and lowercases every letter.
        /// SoutheastAsia becomes southeast_asia, and consecutive capitals each get one, so ABC
        /// would become a_b_c.
        /// </summary>
        static string SnakeCase(string name)
        {
            var text = new System.Text.StringBuilder();
            foreach (char c in name)
            {
                if (char.IsUpper(c) && text.Length > 0) text.Append('_');
                text.Append(char.ToLowerInvariant(c));
            }
            return text.ToString();
        }

        /// <summary>
        /// A blank quad over area (map units). Its vertices lie in x/z and the object is turned (-90, 0, 0),
        /// so it is drawn on the map's x/y plane at z = 0, as region meshes are.
        /// </summary>
        static MeshRenderer Quad(string name, Transform parent, Rect area, Color color)
        {
            GameObject go = SceneKit.Obj(name, parent);
            go.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
            Mesh mesh = new Mesh();
            mesh.name = name;
            // The corners run (xMin, yMin), (xMin, yMax), (xMax, yMax), (xMax, yMin). After the
            // turn, seen from the camera at negative z, triangle 0-1-2 goes up then right. That is
            // a clockwise turn, which Unity draws as front-facing.
            mesh.vertices = new[] { new Vector3(area.xMin, 0f, area.yMin), new Vector3(area.xMin, 0f, area.yMax), new Vector3(area.xMax, 0f, area.yMax), new Vector3(area.xMax, 0f, area.yMin) };
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            // Each quad gets its own Standard-shader material tinted by color, so changing one
            // quad's material colour leaves the others alone.
            renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = name, color = color };
            return renderer;
        }

        /// <summary>
        /// Sets the world position rather than the local one, after parenting.
        /// </summary>
        static Transform Point(string name, Transform parent, Vector3 position)
        {
            Transform point = SceneKit.Obj(name, parent).transform;
            point.position = position;
            return point;
        }

        /// <summary>
        /// The border is 30 percent of the way to white, so the branch fill (0.2, 0.6, 0.3) gives
        /// (0.44, 0.72, 0.51). The breakdown colour is the same orange the regions and the
        /// breakdown marker use.
        /// </summary>
        static void Set(RegionColor color, Color fill)
        {
            color.FillColor = fill;
            color.BorderColor = Color.Lerp(fill, Color.white, 0.3f);
            color.BreakdownColor = new Color(0.9f, 0.45f, 0.1f);
        }
        #endregion

        #region Simulation and managers
        /// <summary>
        /// The class name is fully qualified because a bare Simulation would resolve to the
        /// Agenda.Simulation namespace here.
        /// </summary>
        void BuildSimulation(WorldMap map)
        {
            Agenda.Simulation.Simulation simulation = SceneKit.Add<Agenda.Simulation.Simulation>("Simulation", managers);
            simulation.IntraRegionInfluenceLoss = new IntraRegionInfluenceLoss { InfluenceLossFactor = 0.05f };
            simulation.IntraRegionInfluenceDispersion = new IntraRegionInfluenceDispersion { DispersionFactor = 0.5f };
            simulation.PowerTrendChange = new PowerTrendChange { ChangeRange = new Vector2(-0.002f, 0.002f), DiminishingRange = new Vector2(0.5f, 0.9f) };
            // All five resource exponents are 1; only the scales differ, from 6 for technology to
            // 10 for money.
            simulation.ResourceProduction = new ResourceProduction
            {
                MoneyExponent = 1f, ConnectionsExponent = 1f, ForceExponent = 1f, TechnologyExponent = 1f, InformationExponent = 1f,
                MoneyScale = 10f, ConnectionsScale = 8f, ForceScale = 8f, TechnologyScale = 6f, InformationScale = 8f,
                DifficultyResourceProductionScaleFactor = 1f
            };
            simulation.Breakdown = new BreakdownManager();
            simulation.RegionExposureGainMediaFactor = 0.001f;
            simulation.AwarenessExposureGainFactor = 0.001f;
            simulation.AwarenessGainAmountRange = new RangeFloat(0.01f, 0.02f);

            SceneKit.Add<RegionStartingValuesManager>("RegionStartingValuesManager", managers).AspectPowerDeviation = 0.05f;

            // The three tags made here give keys such as region_tag.rebellion.name. Rebellion gets
            // a duration of 90, while ally and warfare pass -1.
            regionTags = SceneKit.Add<RegionTagManager>("RegionTagManager", managers);
            regionTags.RegionTags.Add(Tag("ally", -1));
            regionTags.RegionTags.Add(Tag("warfare", -1));
            regionTags.RegionTags.Add(Tag("rebellion", 90));

            // The ally and warfare tag text keys follow a region_tag.{id}.additional form, while
            // Tag itself leaves AdditionalTextKey empty.
            AllyManager allies = SceneKit.Add<AllyManager>("AllyManager", managers);
            allies.AllyTagTextKey = "region_tag.ally.additional";
            // Both ally modifiers last 90, with ranges 0.05 to 0.1 for Politics influence and 0.1
            // to 0.2 for Economy resource gain.
            allies.AllyModifiers.Add(Modifier(AspectType.Politics, AspectDataType.Influence, 90, 0.05f, 0.1f));
            allies.AllyModifiers.Add(Modifier(AspectType.Economy, AspectDataType.ResourceGain, 90, 0.1f, 0.2f));

            WarfareManager warfare = SceneKit.Add<WarfareManager>("WarfareManager", managers);
            warfare.WarfareTagTextKey = "region_tag.warfare.additional";
            warfare.Modifiers.Add(Modifier(AspectType.Military, AspectDataType.Power, 30, -0.1f, -0.05f));
            warfare.Modifiers.Add(Modifier(AspectType.Economy, AspectDataType.PowerTrend, 30, -0.002f, -0.001f));
            // Warfare lines go under the map's transform, which is why BuildSimulation takes the
            // map.
            warfare.WarfareDisplayParent = SceneKit.Obj("WarfareLines", map.transform).transform;
            warfare.WarfareLinePrefab = WarfareLinePrefab();

            RebellionManager rebellion = SceneKit.Add<RebellionManager>("RebellionManager", managers);
            // Three points with exposure stepping 0.25, 0.5, 0.75. For example, i = 2 gives
            // Exposure 0.5, RebellingRegionCount 2, keys rebellion_point.2.title and .message, and
            // sprite RebellionPoint2.
            for (int i = 1; i <= 3; i++)
            {
                rebellion.RebellionPoints.Add(new RebellionPoint
                {
                    TitleKey = "rebellion_point." + i + ".title", MessageKey = "rebellion_point." + i + ".message",
                    Image = SceneKit.Sprite("RebellionPoint" + i), Exposure = 0.25f * i, RebellingRegionCount = i
                });
            }
        }

        /// <summary>
        /// Every tag is displayable, gets keys from its id, and takes Duration as passed.
        /// </summary>
        static RegionTag Tag(string id, int duration)
        {
            return new RegionTag
            {
                ID = id, NameKey = "region_tag." + id + ".name", DescriptionKey = "region_tag." + id + ".description",
                AdditionalTextKey = "", Duration = duration, IsDisplayable = true
            };
        }

        /// <summary>
        /// min and max become TotalChangeRange; every call in this class passes the smaller value
        /// first.
        /// </summary>
        static AspectModifier Modifier(AspectType type, AspectDataType data, int duration, float min, float max)
        {
            return new AspectModifier { Type = type, Data = data, Duration = duration, TotalChangeRange = new RangeFloat(min, max) };
        }

        /// <summary>
        /// The line's colour tween fades the warfare red (0.85, 0.1, 0.1), the same as each
        /// region's WarfareColor, in from alpha 0 to 1 over one second. Its two end marks share one
        /// sprite.
        /// </summary>
        WarfareLine WarfareLinePrefab()
        {
            WarfareLine line = SceneKit.Add<WarfareLine>("WarfareLine", prefabs);
            line.LineRenderer = line.gameObject.AddComponent<LineRenderer>();
            line.LineRenderer.sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = "WarfareLine" };
            line.StartX = SceneKit.Add<SpriteRenderer>("StartX", line.transform);
            line.EndX = SceneKit.Add<SpriteRenderer>("EndX", line.transform);
            line.StartX.sprite = line.EndX.sprite = SceneKit.Sprite("WarfareX");
            line.TweenColor = line.gameObject.AddComponent<GoTweenSimpleColorProperty>();
            line.TweenColor.ColorData = new ColorData { Duration = 1f, From = new Color(0.85f, 0.1f, 0.1f, 0f), To = new Color(0.85f, 0.1f, 0.1f, 1f) };
            return line;
        }
        #endregion

        #region Markers and popups
        /// <summary>
        /// A map marker prefab of type T: a root at the world canvas's scale, the zoom-scaled child, the
        /// showable child with the icon (whose colour tween pulses) and, with a key, a label.
        /// </summary>
        T Marker<T>(string name, Color color, string key, out Transform zoom, out ShowableElementScale scale, out GoTweenSimpleColorGraphic pulse) where T : Component
        {
            // The root is 60 by 60 at scale 0.01, which is 0.6 world units across. The chain runs
            // root, Zoom, Scale, Icon, so zoom scaling and show/hide scaling act on separate
            // transforms and multiply.
            RectTransform root = SceneKit.Ui(name, prefabs, Vector2.zero, new Vector2(60f, 60f));
            root.localScale = Vector3.one * 0.01f;
            zoom = SceneKit.Ui("Zoom", root, Vector2.zero, new Vector2(60f, 60f));
            scale = SceneKit.Ui("Scale", zoom, Vector2.zero, new Vector2(60f, 60f)).gameObject.AddComponent<ShowableElementScale>();
            scale.Duration = 0.3f;
            Image icon = SceneKit.Image(scale.transform, "Icon", Vector2.zero, new Vector2(50f, 50f), color);
            icon.raycastTarget = false;
            pulse = icon.gameObject.AddComponent<GoTweenSimpleColorGraphic>();
            pulse.MyGraphic = icon;
            // The icon pulses between its own colour and halfway to white, ping-ponging in
            // one-second legs.
            pulse.ColorData = new ColorData { Duration = 1f, From = color, To = Color.Lerp(color, Color.white, 0.5f), Iterations = -1, LoopType = GoLoopType.PingPong };
            // The operation marker passes null and so gets no label.
            if (key != null)
            {
                MenuScreens.Localize(SceneKit.Text(scale.transform, "Label", "", new Vector2(0f, -45f), new Vector2(160f, 30f)), key);
            }
            // T is added to the root last, once all children exist; callers then wire the out
            // parts into it.
            return root.gameObject.AddComponent<T>();
        }

        /// <summary>The operation, breakdown, ally and rebellion markers; only the operation marker takes clicks.</summary>
        void BuildMarkers(WorldActivityDisplayManager displays)
        {
            // The out variables are declared here and reused by the three later calls, each of
            // which overwrites them before they are wired.
            AllyStartDisplay ally = displays.AllyDisplayPrefab = Marker<AllyStartDisplay>("AllyMarker", new Color(0.3f, 0.8f, 0.4f), "world_view.marker.ally", out Transform zoom, out ShowableElementScale scale, out GoTweenSimpleColorGraphic pulse);
            ally.ZoomScalingTransform = zoom;
            ally.ScaleElement = scale;
            ally.ButtonColorTween = pulse;
            // The red cross is made after the icon, so it draws over it.
            ally.Cross = SceneKit.Image(scale.transform, "Cross", Vector2.zero, new Vector2(40f, 40f), new Color(0.9f, 0.1f, 0.1f));
            ally.Cross.raycastTarget = false;

            RegionBreakdownDisplay breakdown = displays.RegionBreakdownDisplayPrefab = Marker<RegionBreakdownDisplay>("BreakdownMarker", new Color(0.9f, 0.45f, 0.1f), "world_view.marker.breakdown", out zoom, out scale, out pulse);
            breakdown.ZoomScalingTransform = zoom;
            breakdown.ScaleElement = scale;
            breakdown.ButtonColorTween = pulse;
            // BreakdownImage is the icon itself, reached through the pulse tween's graphic. The
            // cast holds because Marker sets MyGraphic to an Image.
            breakdown.BreakdownImage = (Image)pulse.MyGraphic;
            breakdown.EconomyBreakdown = SceneKit.Sprite("BreakdownEconomy");
            breakdown.PoliticsBreakdown = SceneKit.Sprite("BreakdownPolitics");
            breakdown.MilitaryBreakdown = SceneKit.Sprite("BreakdownMilitary");
            breakdown.ScienceBreakdown = SceneKit.Sprite("BreakdownScience");
            breakdown.MediaBreakdown = SceneKit.Sprite("BreakdownMedia");

            RegionRebellionDisplay rebellion = displays.RegionRebellionDisplayPrefab = Marker<RegionRebellionDisplay>("RebellionMarker", new Color(0.8f, 0.2f, 0.6f), "world_view.marker.rebellion", out zoom, out scale, out pulse);
            rebellion.ZoomScalingTransform = zoom;
            rebellion.ScaleElement = scale;
            rebellion.ButtonColorTween = pulse;

            // The operation marker hands its Zoom transform to IndicatorSprite rather than to a
            // ZoomScalingTransform field.
            WorldMapOperationDisplay operation = displays.WorldMapOperationDisplayPrefab = Marker<WorldMapOperationDisplay>("OperationMarker", Color.white, null, out zoom, out scale, out pulse);
            operation.ScaleElement = scale;
            operation.IndicatorSprite = zoom;
            operation.TweenGraphic = pulse;
            operation.OperationIconImage = (Image)pulse.MyGraphic;
            // The 56-wide fill covers the 50-wide icon, and the resolve button is created last so
            // it draws on top of both.
            operation.FillImage = SceneKit.Image(scale.transform, "Fill", Vector2.zero, new Vector2(56f, 56f), Color.white);
            operation.FillImage.raycastTarget = false;
            operation.NewOperationResolveButton = SceneKit.Button(scale.transform, "OperationResolveButton", "", Vector2.zero, new Vector2(40f, 40f));
        }

        /// <summary>
        /// Every aspect gets its own popup sprite and effect prefab; the effect prefabs are empty
        /// named objects under prefabs.
        /// </summary>
        void BuildPopups()
        {
            ResourcePopupManager popups = SceneKit.Add<ResourcePopupManager>("ResourcePopupManager", managers);
            popups.ResourcePopupItemPrefab = ResourcePopupPrefab();
            popups.WorldSpaceFloatingTextPrefab = FloatingTextPrefab();
            popups.EconomySprite = SceneKit.Sprite("PopupEconomy");
            popups.PoliticsSprite = SceneKit.Sprite("PopupPolitics");
            popups.MilitarySprite = SceneKit.Sprite("PopupMilitary");
            popups.ScienceSprite = SceneKit.Sprite("PopupScience");
            popups.MediaSprite = SceneKit.Sprite("PopupMedia");
            popups.EconomyEffectPrefab = SceneKit.Obj("EconomyCollectEffect", prefabs);
            popups.PoliticsEffectPrefab = SceneKit.Obj("PoliticsCollectEffect", prefabs);
            popups.MilitaryEffectPrefab = SceneKit.Obj("MilitaryCollectEffect", prefabs);
            popups.ScienceEffectPrefab = SceneKit.Obj("ScienceCollectEffect", prefabs);
            popups.MediaEffectPrefab = SceneKit.Obj("MediaCollectEffect", prefabs);
            // InitialMinMaxDaysToRollChance is 3 to 6 and MinMaxDaysToRollChance 3 to 7. Popups
            // last 30 to 40 and reward 10 to 20.
            popups.PopupSpawnChance = 0.3f;
            popups.InitialMinMaxDaysToRollChance = new RangeInt(3, 6);
            popups.MinMaxDaysToRollChance = new RangeInt(3, 7);
            popups.MinMaxPopupDaysDuration = new RangeInt(30, 40);
            popups.MinMaxPopupResourceReward = new RangeInt(10, 20);
        }

        ResourcePopupItem ResourcePopupPrefab()
        {
            // The root is at scale 0.01 like the markers, and the 80-wide highlight sits behind
            // the 60-wide resolve button.
            RectTransform root = SceneKit.Ui("ResourcePopup", prefabs, Vector2.zero, new Vector2(60f, 60f));
            root.localScale = Vector3.one * 0.01f;
            ResourcePopupItem item = root.gameObject.AddComponent<ResourcePopupItem>();
            item.TweenGraphic = SceneKit.Image(root, "Highlight", Vector2.zero, new Vector2(80f, 80f), Color.white).gameObject.AddComponent<GoTweenSimpleColorGraphic>();
            // MyGraphic is the Image that SceneKit.Image made on the same object.
            item.TweenGraphic.MyGraphic = item.TweenGraphic.GetComponent<Image>();
            item.TweenGraphic.MyGraphic.raycastTarget = false;
            item.TweenGraphic.ColorData = new ColorData { Duration = 0.8f, Iterations = -1, LoopType = GoLoopType.PingPong };
            item.ResolveButton = SceneKit.Button(root, "ResolveButton", "", Vector2.zero, new Vector2(60f, 60f));
            // Clicking the button calls the item's own Resolve.
            SceneKit.Wire(item.ResolveButton.onClick, item.Resolve);
            item.AspectImage = SceneKit.Image(item.ResolveButton.transform, "AspectImage", Vector2.zero, new Vector2(40f, 40f), Color.white);
            item.AspectImage.raycastTarget = false;
            item.ScaleTween = root.gameObject.AddComponent<GoTweenSimpleScale>();
            // The popup grows from zero to full size over 0.3 seconds.
            item.ScaleTween.ScaleData = new ScaleData { Duration = 0.3f, From = Vector3.zero, To = Vector3.one };
            return item;
        }

        /// <summary>A "+N" that rises and fades; it carries its own world-space canvas, so it also shows unparented.</summary>
        WorldSpaceFloatingText FloatingTextPrefab()
        {
            RectTransform root = SceneKit.Ui("FloatingText", prefabs, Vector2.zero, new Vector2(100f, 40f));
            root.localScale = Vector3.one * 0.01f;
            root.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            WorldSpaceFloatingText floating = root.gameObject.AddComponent<WorldSpaceFloatingText>();
            floating.Text = SceneKit.Text(root, "Amount", "", Vector2.zero, new Vector2(100f, 40f));
            floating.ColorTween = floating.Text.gameObject.AddComponent<GoTweenSimpleColorGraphic>();
            floating.ColorTween.MyGraphic = floating.Text;
            // The text fades from white to transparent while rising 80 canvas units, which is 0.8
            // world units at the root's 0.01 scale. It also scales in from zero over 0.3 seconds.
            floating.ColorTween.ColorData = new ColorData { From = Color.white, To = new Color(1f, 1f, 1f, 0f) };
            floating.PositionTween = floating.Text.gameObject.AddComponent<GoTweenSimplePositionUI>();
            floating.PositionTween.PositionData = new PositionData { From = Vector2.zero, To = new Vector2(0f, 80f) };
            floating.ScaleTween = floating.Text.gameObject.AddComponent<GoTweenSimpleScale>();
            floating.ScaleTween.ScaleData = new ScaleData { Duration = 0.3f, From = Vector3.zero, To = Vector3.one };
            return floating;
        }
        #endregion

        #region Props
        void BuildProps()
        {
            // Props is a scene root carrying an AdvancePool, and the airplane and satellite
            // managers sit under it.
            Transform props = SceneKit.Obj("Props").transform;
            props.gameObject.AddComponent<AdvancePool>();

            AirplaneManager planes = SceneKit.Add<AirplaneManager>("AirplaneManager", props);
            planes.SpawnChance = 0.3f;
            planes.AirplanesPerDay = 1;
            planes.AirplanePrefab = AirplanePrefab();
            planes.StartingAirportPrefab = AirportPrefab("AirportStart");
            planes.EndingAirportPrefab = AirportPrefab("AirportEnd");
            // Trail returns the AirplaneTrail and hands back its TrailRenderer, which is then
            // stored on that same component.
            planes.AirplaneTrailPrefab = Trail<AirplaneTrail>("AirplaneTrail", out TrailRenderer trail).transform;
            trail.GetComponent<AirplaneTrail>().MyTrailRenderer = trail;
            planes.ExplosionPrefab = ExplosionPrefab();
            // One empty SpriteRenderer pickup per aspect, named after the enum, for example
            // EconomyPickup.
            foreach (AspectType type in AspectHelper.AspectTypes)
            {
                planes.WorldResourcePickups.Add(SceneKit.Add<SpriteRenderer>(type + "Pickup", prefabs).gameObject);
            }
            // This second FloatingTextPrefab call makes a separate FloatingText prefab object for
            // the planes.
            planes.WorldSpaceFloatingTextPrefab = FloatingTextPrefab();

            SatelliteManager satellites = SceneKit.Add<SatelliteManager>("SatelliteManager", props);
            satellites.SpawnChance = 0.1f;
            // The satellite side offset of 22 equals the camera bounds' half-width, and PointLimit
            // -9 to 9 stays inside their -13 to 13 height.
            satellites.SpawningSideOffset = 22f;
            satellites.PointLimit = new Vector2(-9f, 9f);
            satellites.PointSideOffset = new Vector2(1f, 3f);
            Satellite satellite = SceneKit.Add<Satellite>("Satellite", prefabs);
            satellite.Speed = new Vector2(1f, 2f);
            satellite.ChildGraphic = SceneKit.Add<SpriteRenderer>("Graphic", satellite.transform).transform;
            satellites.SatellitePrefab = satellite.gameObject;
            // The satellite trail's renderer is discarded; only its GameObject is stored.
            satellites.SatelliteTrailPrefab = Trail<SatelliteTrail>("SatelliteTrail", out _).gameObject;
        }

        Transform AirplanePrefab()
        {
            Airplane plane = SceneKit.Add<Airplane>("Airplane", prefabs);
            SceneKit.Add<SpriteRenderer>("Model", plane.transform).sprite = SceneKit.Sprite("Airplane");
            plane.TweenScale = plane.gameObject.AddComponent<GoTweenSimpleScale>();
            plane.TweenScale.ScaleData = new ScaleData { Duration = 0.5f, From = Vector3.zero, To = Vector3.one };
            plane.SpeedRange = new Vector2(1.5f, 2.5f);
            // DissapearDuration matches the 0.5-second scale tween.
            plane.DissapearDuration = 0.5f;
            plane.MinMaxDestroyChance = new Vector2(0f, 0.02f);
            // The arc curve is 0 at both ends and 1 halfway, so a flight's arc peaks at its
            // midpoint.
            plane.ArcCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            plane.HeightPerDistance = 0.02f;
            return plane.transform;
        }

        /// <summary>
        /// The sprite is looked up by the same name as the object, AirportStart or AirportEnd.
        /// </summary>
        Transform AirportPrefab(string name)
        {
            Airport airport = SceneKit.Add<Airport>(name, prefabs);
            SceneKit.Add<SpriteRenderer>("Model", airport.transform).sprite = SceneKit.Sprite(name);
            airport.DisappearDuration = 0.5f;
            airport.TweenScale = airport.gameObject.AddComponent<GoTweenSimpleScale>();
            airport.TweenScale.ScaleData = new ScaleData { Duration = 0.5f, From = Vector3.zero, To = Vector3.one };
            return airport.transform;
        }

        T Trail<T>(string name, out TrailRenderer trail) where T : Component
        {
            T owner = SceneKit.Add<T>(name, prefabs);
            trail = owner.gameObject.AddComponent<TrailRenderer>();
            // TrailRenderer.time is the trail's lifetime in seconds, here 1.
            trail.time = 1f;
            return owner;
        }

        Transform ExplosionPrefab()
        {
            AirplaneExplosion explosion = SceneKit.Add<AirplaneExplosion>("Explosion", prefabs);
            SpriteRenderer sprite = explosion.gameObject.AddComponent<SpriteRenderer>();
            explosion.TweenColor = explosion.gameObject.AddComponent<GoTweenSimpleColor>();
            explosion.TweenColor.Target = sprite;
            // The colour and scale tweens both run 0.6 seconds: orange fades to transparent while
            // the sprite grows from zero to twice its size.
            explosion.TweenColor.ColorData = new ColorData { Duration = 0.6f, From = new Color(1f, 0.6f, 0.1f), To = new Color(1f, 0.6f, 0.1f, 0f) };
            explosion.TweenScale = explosion.gameObject.AddComponent<GoTweenSimpleScale>();
            explosion.TweenScale.ScaleData = new ScaleData { Duration = 0.6f, From = Vector3.zero, To = Vector3.one * 2f };
            return explosion.transform;
        }
        #endregion

        #region Overlays, feed, music, cheats
        void BuildMapOverlays(WorldMap map)
        {
            // The branches overlay takes the map's five colour sets through CopyFrom, and its two
            // background colours directly.
            MapOverlayManager overlays = SceneKit.Add<MapOverlayManager>("MapOverlayManager", managers);
            Agenda.MapOverlay.MapOverlay branches = SceneKit.Add<Agenda.MapOverlay.MapOverlay>("MapOverlay_Branches", overlays.transform);
            branches.BranchRegionColor.CopyFrom(map.BranchRegionColor);
            branches.VisibleRegionColor.CopyFrom(map.VisibleRegionColor);
            branches.InvisibleRegionColor.CopyFrom(map.InvisibleRegionColor);
            branches.SelectedRegionColor.CopyFrom(map.SelectedRegionColor);
            branches.OtherRegionColor.CopyFrom(map.OtherRegionColor);
            branches.BackgroundInnerColor = map.BackgroundInnerColor;
            branches.BackgroundOuterColor = map.BackgroundOuterColor;
            MapOverlayRegionInfluence influence = SceneKit.Add<MapOverlayRegionInfluence>("MapOverlay_Influence", overlays.transform);
            influence.InfluenceMinRegionColor = new Color(0.15f, 0.15f, 0.35f);
            influence.InfluenceMaxRegionColor = new Color(0.3f, 0.9f, 0.9f);
            MapOverlayRegionPower power = SceneKit.Add<MapOverlayRegionPower>("MapOverlay_Power", overlays.transform);
            power.PowerMinRegionColor = new Color(0.35f, 0.15f, 0.15f);
            power.PowerMaxRegionColor = new Color(0.95f, 0.8f, 0.3f);

            // The HUD button calls ChangeOverlay on each click. The overlay name text beside it
            // shows and hides by scale.
            Button button = MenuScreens.Button(hud, "MapOverlayButton", "world_view.overlay.button", new Vector2(-560f, -320f), new Vector2(140f, 36f));
            button.onClick.AddListener(overlays.ChangeOverlay);
            overlays.MapOverlayNameText = SceneKit.Text(hud, "MapOverlayName", "", new Vector2(-390f, -320f), new Vector2(180f, 30f));
            overlays.MapOverlayNameShowableElement = overlays.MapOverlayNameText.gameObject.AddComponent<ShowableElementScale>();
        }

        void BuildFeedAndMusic()
        {
            // The feed is its own item parent, so items go under the 260 by 200 feed rectangle,
            // each 260 by 28.
            WorldViewInformationStack feed = SceneKit.Ui("InformationFeed", hud, new Vector2(-500f, 150f), new Vector2(260f, 200f)).gameObject.AddComponent<WorldViewInformationStack>();
            feed.ItemParent = feed.transform;
            feed.ItemPrefab = SceneKit.Ui("InformationItem", prefabs, Vector2.zero, new Vector2(260f, 28f)).gameObject.AddComponent<InformationStackItem>();
            feed.ItemPrefab.Text = SceneKit.Text(feed.ItemPrefab.transform, "Text", "", Vector2.zero, new Vector2(260f, 28f));

            // Four looping sources in clip order; only the first starts at full volume, and the
            // other three start at 0. FadeMusicByExposure is given the fade component that holds
            // them.
            FadeAudioSourceMultiple fade = SceneKit.Add<FadeAudioSourceMultiple>("Music", managers);
            string[] clips = { "music_exposure_low", "music_exposure_medium", "music_exposure_high", "music_endgame" };
            fade.Sources = new AudioSource[clips.Length];
            for (int i = 0; i < clips.Length; i++)
            {
                AudioSource source = SceneKit.Add<AudioSource>(clips[i], fade.transform);
                source.clip = SceneKit.Clip(clips[i], 120f);
                source.loop = true;
                source.volume = i == 0 ? 1f : 0f;
                fade.Sources[i] = source;
            }
            fade.gameObject.AddComponent<FadeMusicByExposure>().FadeAudioSource = fade;
        }

        void BuildCheats()
        {
            // The cheat keys stay off: W also pans the map, and as a cheat it would win the game at once.
            SimulationTest cheats = SceneKit.Add<SimulationTest>("SimulationTest", managers);
            // A 700 by 560 message box hosts the ten cheat buttons.
            MessageBox box = MessageBoxPrefab<MessageBox>("SimulationTestCheatBox", new Vector2(700f, 560f));
            SimulationTestCheatBox buttons = box.gameObject.AddComponent<SimulationTestCheatBox>();
            string[] names = { "RestartGame", "GiveResources", "CreatePopup", "AddDays", "StartWarfare", "EndWarfare", "AddInfluence", "TakeInfluence", "AddExposure", "TakeExposure" };
            var made = new Button[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Buttons fall in two columns: even indices at x -150 and odd at 150, with rows 50
                // apart from y 150. Index 3 lands at (150, 100) and index 9 at (150, -50). The
                // label is the raw name, not a localisation key.
                made[i] = SceneKit.Button(box.Panel, names[i] + "Button", names[i], new Vector2(i % 2 == 0 ? -150f : 150f, 150f - 50f * (i / 2)), new Vector2(260f, 40f));
            }
            // The fixed indices follow the names array order, so reordering one requires changing
            // the other.
            buttons.RestartGameButton = made[0];
            buttons.GiveResourcesButton = made[1];
            buttons.CreatePopupButton = made[2];
            buttons.AddDaysButton = made[3];
            buttons.StartWarfareButton = made[4];
            buttons.EndWarfareButton = made[5];
            buttons.AddInfluenceButton = made[6];
            buttons.TakeInfluenceButton = made[7];
            buttons.AddExposureButton = made[8];
            buttons.TakeExposureButton = made[9];
            cheats.SimulationTestCheatBox = box.gameObject;
            // The HUD button opens the cheat box through OpenSimulationTestCheatBox.
            MenuScreens.Button(hud, "CheatsButton", "world_view.cheats", new Vector2(-560f, -275f), new Vector2(140f, 36f)).onClick.AddListener(cheats.OpenSimulationTestCheatBox);
        }

        #endregion
    }
}
