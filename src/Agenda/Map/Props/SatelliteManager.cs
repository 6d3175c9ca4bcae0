/*
 * On each day tick, with probability SpawnChance, sends a satellite across the map from one side
 * to the other. Start and end points lie beyond ±SpawningSideOffset on x at random heights, the
 * direction is flipped half the time, and a trail object is created that tracks the new satellite.
 */
using UnityEngine;
using Agenda;
using Agenda.Timing;

namespace Agenda.Map.Props
{
	public class SatelliteManager : MonoBehaviour
	{

		[Header("Prefabs")]
		public GameObject SatellitePrefab;
		public GameObject SatelliteTrailPrefab;

		[Header("Spawning")]
		public float SpawnChance;
		public float SpawningSideOffset;

		[Header("Points")]
		/// <summary>
		/// X - Min
		/// Y - Max
		/// </summary>
		public Vector2 PointLimit;
		/// <summary>
		/// X - Min
		/// Y - Max
		/// </summary>
		public Vector2 PointSideOffset;
		private Transform _myTransform;

		public Vector2 SatelliteZoffset = new Vector2( -1.0f, -1.0f );

		// Use this for initialization
		void Start()
		{
			_myTransform = transform;
			TimeManager.Instance.OnDayTick.AddListener( DayTick );
		}

		void DayTick()
		{
			if ( Random.value < SpawnChance ) {
				Spawn();
			}
		}

		void Spawn()
		{
			Vector3 startingPoint = GetLeftPoint();
			Vector3 endingPoint = GetRightPoint();

			// Reverse for Left - Right
			if ( Random.value < 0.5f ) {
				Vector3 temp = startingPoint;
				startingPoint = endingPoint;
				endingPoint = temp;
			}

			// Offset Z
			Vector3 offsetZ = Vector3.forward * Random.Range( SatelliteZoffset.x, SatelliteZoffset.y );

			startingPoint += offsetZ;
			endingPoint += offsetZ;

			// Satellite
			GameObject satelliteGO = Instantiate( SatellitePrefab, startingPoint, Quaternion.identity );
			satelliteGO.name = SatellitePrefab.name;
			satelliteGO.transform.parent = transform;

			Satellite satellite = satelliteGO.GetComponent<Satellite>();
			satellite.StartingPoint = startingPoint;
			satellite.EndingPoint = endingPoint;

			GameObject trail = Instantiate( SatelliteTrailPrefab, startingPoint, Quaternion.identity );
			trail.name = SatelliteTrailPrefab.name;
			trail.transform.SetParent( _myTransform, true );
			SatelliteTrail satelliteTrail = trail.GetComponent<SatelliteTrail>();
			satelliteTrail.SetSatellite( satellite );
		}

		Vector3 GetLeftPoint()
		{
			float sideOffset = -SpawningSideOffset;
			// With SpawningSideOffset 10 and PointSideOffset (1, 3) the left x falls between -13
			// and -11; GetRightPoint mirrors this to 11 to 13.
			return new Vector3( sideOffset - Random.Range( PointSideOffset.x, PointSideOffset.y ), Random.Range( PointLimit.x, PointLimit.y ), 0 );

		}
		Vector3 GetRightPoint()
		{
			float sideOffset = SpawningSideOffset;
			return new Vector3( sideOffset + Random.Range( PointSideOffset.x, PointSideOffset.y ), Random.Range( PointLimit.x, PointLimit.y ), 0 );
		}
	}
}
