/*
 * Stretches a region's aspect bars each frame: for every aspect of the enclosing Region it maps
 * the influence and power values onto two bar heights between MinimumBarHeight and
 * MaximumBarHeight.
 */
using UnityEngine;
using Agenda.Map;
using Agenda.Aspects;
using Agenda.Regions;
using System.Collections.Generic;

namespace Agenda.Map.Info
{
	public class RegionAspectInfo : MonoBehaviour
	{

		/// <summary>
		/// Indices into each aspect's bar array: element 0 is the influence bar and element 1 the
		/// power bar.
		/// </summary>
		private const int Influence = 0;
		private const int Power = 1;

		public Transform[] EconomyBars;
		public Transform[] PoliticsBars;
		public Transform[] MilitaryBars;
		public Transform[] ScienceBars;
		public Transform[] MediaBars;

		private Dictionary<AspectType, Transform[]> aspectSelector;

		public float MinimumBarHeight = 0.0f;
		public float MaximumBarHeight;

		private Region region;

		// Use this for initialization
		void Start()
		{
			region = Utility.FindUpwards<Region>( transform );

			// Construct an aspect selector so we can access the arrays of bars for each aspect
			this.aspectSelector = new Dictionary<AspectType, Transform[]>
			{
			    { AspectType.Economy, EconomyBars },
				{ AspectType.Media, MediaBars },
				{ AspectType.Military, MilitaryBars },
				{ AspectType.Politics, PoliticsBars },
				{ AspectType.Science, ScienceBars },
			};

		}

		// Update is called once per frame
		void Update()
		{
			for ( int a = 0; a < region.Aspects.Count; a++ ) {
				// Each aspect type must be one of the five keys added in Start, or the lookup
				// throws.
				Transform t = aspectSelector[region.Aspects[a].Type][Influence];
				t.localScale = new Vector3( t.localScale.x, Mathf.Lerp( MinimumBarHeight, MaximumBarHeight, region.Aspects[a].Data.Influence ), 1 );
				Vector3 p = t.localPosition;
				// Half the height keeps a centred bar's base at y = 0; with min 0, max 2 and
				// influence 0.25 the height is 0.5 and the centre 0.25.
				p.y = t.localScale.y / 2;
				t.localPosition = p;

				t = aspectSelector[ region.Aspects[ a ].Type ][ Power ];
				t.localScale = new Vector3( t.localScale.x, Mathf.Lerp( MinimumBarHeight, MaximumBarHeight, region.Aspects[ a ].Data.Power ), 1 );
				p = t.localPosition;
				p.y = t.localScale.y / 2;
				t.localPosition = p;
			}
		}
	}
}
