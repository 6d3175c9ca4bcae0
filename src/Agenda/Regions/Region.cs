/*
 * Models one map region as a Unity component that owns its aspects, timed aspect modifiers and
 * tags, and drives its own fill color. Awake builds one Aspect per entry of
 * AspectHelper.AspectTypes and measures the mesh's triangle areas. Start then subscribes to the
 * day and month ticks of TimeManager. Each day tick advances aspects, then modifiers, then tags,
 * dropping any modifier or tag that has gone inactive and raising the ally or rebellion end events
 * for such tags. Every frame the fill color eases toward a base color that pulses toward the
 * warfare or breakdown color while either state holds. RegionHelper finds the Region that owns a
 * transform by climbing its parents.
 */
using UnityEngine;
using System.Collections.Generic;
using Agenda.Aspects;
using Agenda.Map;
using Advance.Utilities;
using Agenda.Timing;
using Agenda.Warfare;
using Agenda.Ally;
using Agenda.Views.WorldView;
using Agenda.Localization;
using System;
using Agenda.Rebellion;

namespace Agenda.Regions
{
	[SelectionBase]
	public class Region : MonoBehaviour
	{
        /// <summary>
        /// Recomputed on every read by asking WorldMap for its current visible set, so it reflects
        /// the map at call time.
        /// </summary>
        public bool Visible { get { return WorldMap.Instance.GetVisibleRegions().Contains(this); } }
		
		[Header("Hierarchy")]
		public GameObject OperationSpawnPointParent;
		/// <summary>
		/// Overwritten in Awake with the spawn point parent's local position, so any inspector
		/// value is replaced.
		/// </summary>
		public Vector3 OperationSpawnPointPosition;
        public GameObject AirportParent;
        /// <summary>
        /// Cached in Awake and left null when AirportParent is unset; GetRandomAirport checks
        /// AirportParent before using it.
        /// </summary>
        Transform _airportParentTransform;
		public MeshRenderer Mesh;
		public RegionBorder Border;	
		[HideInInspector]
        public float TotalSurface;

		MeshFilter _myMeshFilter;
        /// <summary>
        /// Looked up on first read on the Mesh renderer's object or its children, then cached for
        /// later reads.
        /// </summary>
        public MeshFilter MyMeshFilter
        {
            get
            {
                if(_myMeshFilter == null)
                {
                    _myMeshFilter = Mesh.gameObject.GetComponentInChildren<MeshFilter>();
                }
                return _myMeshFilter;
            }
        }
		/// <summary>
		/// Holds one area per triangle: entry k is the area of the triangle whose vertex indices
		/// start at triangles[3k], so the list length equals the triangle count.
		/// </summary>
		[HideInInspector]
		public List<float> SurfacePerStartingTriangleIndex = new List<float>();

		[Header("Text")]
		public string FriendlyNameKey;
		public string TaglineKey;
		public string DescriptionKey;
		
		/// <summary>
		/// State that defines if the region can expands its child regions or not.
		/// For visual purposes, the child regions will be pushed below the back of the map. This means that the borders of
		/// these child regions may still appear, but will not be clickable.
		/// </summary>
		[SerializeField]
		private bool _branch = false;
		/// <summary>
		/// Raises OnBranchOpened or OnBranchClosed only when the value changes; assigning the
		/// current value raises nothing.
		/// </summary>
		public bool Branch
		{
			get { return _branch; }
			set
			{
				bool oldBranch = _branch;
				if(oldBranch != value)
				{					
					_branch = value;

					if (_branch)
					{
						OnBranchOpened.Invoke(this);
					}
					else
					{
						OnBranchClosed.Invoke(this);
					}
				}
			}
		}
		
		[Header("Basic")]
		public RegionName Name;
		public Transform RegionCentralPoint;
		
		[Header("Colors")]
		public float ColorSmoothing = 0.0f;
		public Color Color;
		public Color WarfareColor = Color.red;
		public Color BreakdownColor;
		
		[Header("Neighbors")]
		public List<Region> NeighborRegions = new List<Region>();
		
		/// <summary>
		/// Awake appends one Aspect per aspect type, and GetAspect reads this list by the type's
		/// integer value.
		/// </summary>
		[Header("Aspects")]		
		public List<Aspect> Aspects = new List<Aspect>();	
		/// <summary>
		/// Fetched from this object on first read, then cached.
		/// </summary>
		public RegionScaler MyRegionScaler
		{
			get
			{
				if(_myRegionScaler == null)
				{
					_myRegionScaler = GetComponent<RegionScaler>();
				}
				return _myRegionScaler;
			}
		}
		protected RegionScaler _myRegionScaler;
        /// <summary>
        /// Timed modifiers ticked once per day; DayTick drops each one as soon as it reports
        /// inactive.
        /// </summary>
        public List<AspectModifier> AspectModifiers = new List<AspectModifier>();
		
		[Header("Ally")]
        public List<AllyCondition> AllyConditions = new List<AllyCondition>();
		
		[Header("Warfare")]
		public List<WarfareCondition> WarfareConditions = new List<WarfareCondition>();
		public SafeEvent<Region> OnBranchOpened = new SafeEvent<Region>();
		public SafeEvent<Region> OnBranchClosed = new SafeEvent<Region>();
		
		
		[Header("Profiles")]
		public List<AspectType> Profiles = new List<AspectType>();

        /// <summary>
        /// AddTag never adds a second tag whose ID is already present; it restarts the existing one
        /// instead.
        /// </summary>
        [Header("Tags")]
        public List<RegionTag> Tags = new List<RegionTag>();
        public SafeEvent<Region> OnTagsChanged = new SafeEvent<Region>();
        public SafeEvent<Region> OnTagAllyStarted = new SafeEvent<Region>();
        public SafeEvent<Region> OnTagAllyEnded = new SafeEvent<Region>();
        public SafeEvent<Region> OnTagRebellionStarted = new SafeEvent<Region>();
        public SafeEvent<Region> OnTagRebellionEnded = new SafeEvent<Region>();

        [Header("Map display")]
        public Transform AllyPopupLocation;
        public Transform BreakdownPopupLocation;
        public Transform WarfarePopupLocation;

        [Header("Breakdown Coloring")]
        public float BreakdownColorLerpPeriod = 1.0f;
        bool _isInBreakdown;
        /// <summary>
        /// Setting true while already true keeps the pulse running; only a false-to-true change
        /// restarts the breakdown timer at zero.
        /// </summary>
        public bool IsInBreakdown
        {
            get
            {
                return _isInBreakdown;
            }
            set
            {
                if(value == true && _isInBreakdown == false)
                {
                    _currentBreakdownTime = 0.0f;
                }
                _isInBreakdown = value;
            }
        }
        float _currentBreakdownTime;

        [Header("Warfare Coloring")]
        public float WarfareColorLerpPeriod = 1.0f;
        float _currentWarfareTime;

        [Header("World Map Override")]
        public Vector2 WorldMapOverrideOffset;
        public float WorldMapOverrideZoom;

        #region PROPERTY
        public string FriendlyName { get { return Locale.Get(FriendlyNameKey); } }
        public string Tagline { get { return Locale.Get(TaglineKey); } }
        public string Description { get { return Locale.Get(DescriptionKey); } }

        /// <summary>
        /// Both come from tags: the region counts as an ally or at war exactly while it holds the
        /// tag ID named by that manager.
        /// </summary>
        public bool IsAlly { get { return this.HasTag(AllyManager.Instance.AllyTagID); } }
        public bool IsInWarfare { get { return this.HasTag(WarfareManager.Instance.WarfareTagId); } }
        #endregion

        /// <summary>
        /// Linear scan that stops at the first tag whose ID matches.
        /// </summary>
        public bool HasTag(string tagID)
        {
            for (int i = 0; i < Tags.Count; i++)
            {
                if (Tags[i].ID.Equals(tagID))
                {
                    return true;
                }
            }

            return false;
        }

        #region STATE
        //Properties
        public float Power { get { return GetPower(); } }
		public float TotalInfluence { get { return GetTotalInfluence(); } }
		public float AverageInfluence { get { return GetAverageInfluence(); } }
        #endregion

        #region INIT
        void Awake()
		{
			// Setting for OperationPanel Position
			OperationSpawnPointPosition = OperationSpawnPointParent.transform.localPosition;

            _airportParentTransform = AirportParent != null ? AirportParent.transform : null;

			// Initializing Aspects
			int arrayLength = AspectHelper.AspectTypes.Count;
			for(int i = 0; i < arrayLength; ++i)
			{				
				Aspects.Add(new Aspect(AspectHelper.AspectTypes[i]));
			}

            // Measure the mesh
            SampleMeshSurfaces();
        }

		void Start()
		{
			// From here on DayTick and MonthTick run on every game day and month raised by
			// TimeManager.
			TimeManager.Instance.OnDayTick.AddListener(DayTick);
			TimeManager.Instance.OnMonthTick.AddListener(MonthTick);
        }
        #endregion
        
        #region UPDATE
        void Update()
        {
			UpdateColor();
		}

		private void UpdateColor()
		{
            // Warfare takes precedence over breakdown; with neither state, the target is the plain
            // base color.
            Color targetColor = Color;

            if (IsInWarfare)
            {
                // The blend factor is (sin(pi*t/P + pi) + 1)/2 and cycles every 2P. With P = 1 it
                // is 0.5 at t = 0, 0 at t = 0.5 (base color), 0.5 at t = 1 and 1 at t = 1.5 (full
                // warfare color).
                targetColor = Color.Lerp(targetColor, WarfareColor, (Mathf.Sin(Mathf.PI * _currentWarfareTime / (WarfareColorLerpPeriod) + Mathf.PI) + 1) * 0.5f);
                _currentWarfareTime += Time.deltaTime;
            }
            else if (_isInBreakdown)
            {
                // Same pulse as warfare, but its timer starts from zero each time IsInBreakdown
                // turns on, so every breakdown starts at the half blend.
                targetColor = Color.Lerp(targetColor, BreakdownColor, (Mathf.Sin(Mathf.PI * _currentBreakdownTime / (BreakdownColorLerpPeriod) + Mathf.PI) + 1) * 0.5f);
                _currentBreakdownTime += Time.deltaTime;
            }

            Color currentColor = Mesh.material.color;
            // Sum of absolute channel differences including alpha. For example, (1,0,0,1) against
            // (0.9,0.1,0,1) gives 0.2.
            float distance = (Mathf.Abs(currentColor.r - targetColor.r) + Mathf.Abs(currentColor.g - targetColor.g) + Mathf.Abs(currentColor.b - targetColor.b) + Mathf.Abs(currentColor.a - targetColor.a));
            // Below the threshold the material is left alone, so a settled color is not rewritten
            // every frame.
            if (distance > AgendaConstants.ColorDifferenceComparisonThreshold)
            {
                // Moves a fraction ColorSmoothing*deltaTime of the remaining gap. With 5 and 0.02
                // s that is 10% per frame; at the default 0 the color never eases and only an
                // instant SetColor changes it.
                Mesh.material.color = Color.Lerp(currentColor, targetColor, ColorSmoothing * Time.deltaTime);
            }
		}

        #endregion

		#region Surfaces
		private void SampleMeshSurfaces()
		{
			// Each triangle's area is half the length of the cross product of two of its edges.
			Vector3[] vertices = MyMeshFilter.sharedMesh.vertices;
			int[] triangles = MyMeshFilter.sharedMesh.triangles;

            TotalSurface = 0;
			for (int i = 0; i < triangles.Length; i += 3)
			{
				Vector3 p1 = vertices[triangles[i + 0]];
				Vector3 p2 = vertices[triangles[i + 1]];
				Vector3 p3 = vertices[triangles[i + 2]];
				Vector3 v1 = p2 - p1;
				Vector3 v2 = p3 - p1;
				// Example: vertices (0,0,0), (1,0,0) and (0,1,0) give edges (1,0,0) and (0,1,0), a
				// cross product of (0,0,1), and an area of 0.5.
				float surface = 0.5f * Mathf.Sqrt(Mathf.Pow(v1.y * v2.z - v1.z * v2.y, 2)
												 + Mathf.Pow(v1.z * v2.x - v1.x * v2.z, 2)
												 + Mathf.Pow(v1.x * v2.y - v1.y * v2.x, 2)
				);

				SurfacePerStartingTriangleIndex.Add(surface);
				TotalSurface += surface;
			}
		}

		#endregion

        /// <summary>
        /// Indexes by the enum's integer value, which works only while Aspects keeps the per-type
        /// order built in Awake.
        /// </summary>
        public Aspect GetAspect(AspectType type)
		{
			return Aspects[(int)type];
		}

		/// <summary>
		/// Mean of all aspect powers; with no aspects it divides 0 by 0 and returns NaN.
		/// </summary>
		private float GetPower()
		{
			float sum = 0;
            for (int i = 0; i < Aspects.Count; ++i)
            {
                sum += Aspects[i].Data.Power;
            }
            return (sum / Aspects.Count);
		}

		/// <summary>
		/// Plain sum of every aspect's influence; AverageInfluence divides the same sum by the
		/// aspect count.
		/// </summary>
		private float GetTotalInfluence()
		{
            float sum = 0.0f;
            for (int i = 0; i < Aspects.Count; ++i)
            {
                sum += Aspects[i].Data.Influence;
            }
            return sum;
		}

		private float GetAverageInfluence()
		{
			float sum = 0;
            for (int i = 0; i < Aspects.Count; ++i)
            {
                sum += Aspects[i].Data.Influence;
            }
            return sum / Aspects.Count;
		}

        #region Calculations
        /// <summary>
        /// Forwards the month tick to every aspect.
        /// </summary>
        private void MonthTick()
		{
			for(int i = 0; i < Aspects.Count; ++i)
			{
				Aspects[i].MonthTick();
			}
		}
		
		/// <summary>
		/// Order per day: aspects tick first, then modifiers, then tags, so a modifier or tag
		/// expiring today is gone before the next day's aspect tick.
		/// </summary>
		private void DayTick()
		{
            for (int i = 0; i < Aspects.Count; ++i)
            {
                Aspects[i].DayTick();
            }

            for (int i = 0; i < AspectModifiers.Count; i++)
            {
                AspectModifier aspectModifier = AspectModifiers[i];
                aspectModifier.Tick();

                // Stepping i back after RemoveAt keeps the element that slid into this slot from
                // being skipped.
                if (!aspectModifier.Active)
                {
                    AspectModifiers.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                var regionTag = Tags[i];
                regionTag.Tick();

                if (!regionTag.Active)
                {
                    // End events fire before RemoveTag, so listeners still find the tag on the
                    // region; RemoveTag then raises OnTagsChanged.
                    if (regionTag.ID.Equals(AllyManager.Instance.AllyTagID))
                    {
                        OnTagAllyEnded.Invoke(this);
                    }
                    else if (regionTag.ID.Equals(RebellionManager.Instance.RebellionTagId))
                    {
                        OnTagRebellionEnded.Invoke(this);
                    }

                    RemoveTag(regionTag);

                    //Making sure that if we remove an index we stay in the correct index for the new loop
                    i--;
                }
            }
        }

        /// <summary>
        /// Reports the modifier's expected change, the average of its total change range, to the
        /// world view before applying it.
        /// </summary>
        public void AddAspectModifier(AspectModifier modifier)
        {
            modifier.Region = this;

            // Only the influence, power-trend and power data types are reported; any other type is
            // applied without a report.
            switch(modifier.Data)
            {
                case AspectDataType.Influence:
                    WorldViewInformationStack.Instance.ReportInfluenceChange(modifier.TotalChangeRange.Average, this);
                    break;

                case AspectDataType.PowerTrend:
                    WorldViewInformationStack.Instance.ReportPowerTrendChange(modifier.TotalChangeRange.Average, this);
                    break;

                case AspectDataType.Power:
                    WorldViewInformationStack.Instance.ReportPowerChange(modifier.TotalChangeRange.Average, this);
                    break;
            }

            modifier.Region = this;
            // FirstApply runs before the modifier joins the list, so its first daily Tick comes on
            // the next DayTick.
            modifier.FirstApply();

            AspectModifiers.Add(modifier);
        }

        /// <summary>
        /// Attaches a modifier without reporting it or calling FirstApply; only SetAspect is called
        /// before it joins the daily ticks.
        /// </summary>
        public void LoadAspectModifier(AspectModifier modifier)
        {
            modifier.Region = this;
            modifier.SetAspect();
            AspectModifiers.Add(modifier);
        }
        #endregion
        #region HIERARCHY
        public void OpenBranch()
		{
			Branch = true;
		}
		#endregion

		/// <summary>
		/// Returns the world position of a randomly chosen child of AirportParent, or Vector3.zero
		/// when no parent is set.
		/// </summary>
		public Vector3 GetRandomAirport()
		{
			if(AirportParent == null)
			{
				return Vector3.zero;
			}
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// childCount-1.
			return _airportParentTransform.GetChild(UnityEngine.Random.Range(0, _airportParentTransform.childCount)).position;
		}

        #region RUNTIME ALTERATION
		/// <summary>
		/// Only the fill color is stored. Without instant, UpdateColor eases the material toward it
		/// over later frames.
		/// </summary>
		public void SetColor(Color fillColor, Color borderColor, bool instant = false)
		{
			Color = fillColor;
			if (instant)
			{
				Mesh.material.color = fillColor;
			}
        }

		/// <summary>
		/// Takes the breakdown color along with the fill and border colors.
		/// </summary>
		public void SetColor(RegionColor color, bool instant = false)
		{
			this.BreakdownColor = color.BreakdownColor;
			SetColor(color.FillColor, color.BorderColor, instant);
		}

		/// <summary>
		/// Hands the target scale to the RegionScaler, which handles the change itself.
		/// </summary>
		public void SetScale(float newScale)
		{
			MyRegionScaler.SetTargetScale(newScale);
		}
		#endregion

		public override string ToString()
		{
			return FriendlyName;
		}

        /// <summary>
        /// isCheckingSpecialTags false adds ally or rebellion tags without raising their start
        /// events, though OnTagsChanged still fires.
        /// </summary>
        public void AddTag(RegionTag tag, bool isCheckingSpecialTags = true)
        {
            if(!this.HasTag(tag.ID))
            {
                tag.Region = this;
                Tags.Add(tag);

                if (isCheckingSpecialTags)
                {
                    if (tag.ID.Equals(AllyManager.Instance.AllyTagID))
                    {
                        OnTagAllyStarted.Invoke(this);
                    }
                    else if (tag.ID.Equals(RebellionManager.Instance.RebellionTagId))
                    {
                        OnTagRebellionStarted.Invoke(this);
                    }
                }

                OnTagsChanged.Invoke(this);
            }
            else
            {
                // When the ID is already present, the passed tag is discarded and each matching
                // tag's day count restarts at zero, with no event raised.
                for (int i = 0; i < Tags.Count; i++)
                {
                    if (Tags[i].ID.Equals(tag.ID))
                    {
                        Tags[i].Reset();
                    }
                }
            }
        }

        public void RemoveTag(string tagID)
        {
            if (this.HasTag(tagID))
            {
                // Walking backwards lets RemoveAt drop every tag with this ID without skipping
                // any, and OnTagsChanged fires once afterwards.
                for (int i = Tags.Count - 1; i >= 0; i--)
                {
                    if (Tags[i].ID.Equals(tagID))
                    {
                        Tags.RemoveAt(i);
                    }
                }
                OnTagsChanged.Invoke(this);
            }
        }

        /// <summary>
        /// Setting an initialized tag inactive makes the next DayTick remove it and raise any ally
        /// or rebellion end event. A tag not yet ticked is reactivated by its first Tick.
        /// </summary>
        public void SetTagActive(string tagID, bool isActive)
        {
            if (this.HasTag(tagID))
            {
                for (int i = Tags.Count - 1; i >= 0; i--)
                {
                    if (Tags[i].ID.Equals(tagID))
                    {
                        Tags[i].Active = isActive;
                    }
                }
            }
        }

        /// <summary>
        /// Contains and Remove compare by reference, since RegionTag does not override Equals, so
        /// only this exact instance is removed.
        /// </summary>
        public void RemoveTag(RegionTag tag)
        {
            if(Tags.Contains(tag))
            {
                Tags.Remove(tag);
                OnTagsChanged.Invoke(this);
            }
        }
    }


    public static class RegionHelper
    {
        /// <summary>
        /// Checks the given transform first, then each parent in turn, returning the nearest Region
        /// or null at the root.
        /// </summary>
        public static Region FindUpwards(Transform transform)
        {
            Transform t = transform;

            while (t != null)
            {
                Region r = t.GetComponent<Region>();
                if (r)
                    return r;

                t = t.parent;
            }
            return null;
        }
    }
}
