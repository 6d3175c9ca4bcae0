/*
 * Spawns airplane flights on day ticks: each roll that passes SpawnChance pulls two different
 * airport positions, pools start and end airport markers, a plane and its trail, wires them
 * together and starts the flight. It also turns a plane shot down for resources into a pickup,
 * floating text and an immediate resource gain.
 */
using UnityEngine;
using Agenda;
using System.Collections.Generic;
using Agenda.Timing;
using Agenda.Regions;
using Agenda.WorldActivity;
using Agenda.Aspects;
using Agenda.Agency;

namespace Agenda.Map.Props
{
	public class AirplaneManager : MonoBehaviour
	{

		/// <summary>
		/// Set in Awake; Airplane reaches the explosion prefab and pickup spawning through it.
		/// </summary>
		public static AirplaneManager Instance;

		public float PlaneAirportZOffset;

		private Transform _myTransform;
		public Transform AirplanePrefab;
		public Transform StartingAirportPrefab;
		public Transform EndingAirportPrefab;
		public Transform AirplaneTrailPrefab;
		public float SpawnChance;

		public Transform ExplosionPrefab;

		public int AirplanesPerDay = 1;


		public List<GameObject> WorldResourcePickups = new List<GameObject>();
		public Vector2 MinMaxResourcesFromPlane = new Vector2( 4, 8 );
		public WorldSpaceFloatingText WorldSpaceFloatingTextPrefab;


		void Awake()
		{
			Instance = this;
			_myTransform = transform;
		}

		void Start()
		{
			TimeManager.Instance.OnDayTick.AddListener( this.DayTick );
		}

		void DayTick()
		{
			// AirplanesPerDay independent rolls: with 3 rolls and a chance of 0.5 a day brings 0
			// to 3 planes, 1.5 on average.
			for ( int a = 0; a < this.AirplanesPerDay; a++ ) {
				if ( Random.value < this.SpawnChance ) {
					this.Spawn();
				}
			}
		}

		void Spawn()
		{
			Vector3 airportStart = GetAirport();
			Vector3 airportEnd = GetAirport();
			while ( airportEnd == airportStart ) {
				airportEnd = GetAirport();
			}

			airportStart += Vector3.forward * PlaneAirportZOffset;
			airportEnd += Vector3.forward * PlaneAirportZOffset;

			// Starting Airport
			Transform startingAirport = AdvancePool.Instance.Spawn( StartingAirportPrefab, airportStart, Quaternion.identity );
			startingAirport.parent = _myTransform;

			// Ending Airport
			Transform endingAirport = AdvancePool.Instance.Spawn( EndingAirportPrefab, airportEnd, Quaternion.identity );
			endingAirport.parent = _myTransform;

			/* Plane */
			Transform plane = AdvancePool.Instance.Spawn( AirplanePrefab, airportStart, Quaternion.identity );

			Airplane airplane = plane.GetComponent<Airplane>();
			airplane.StartAirport = startingAirport.GetComponent<Airport>();
			airplane.DestinationAirport = endingAirport.GetComponent<Airport>();

			// Airplane Trail
			Transform airplaneTrail = AdvancePool.Instance.Spawn( this.AirplaneTrailPrefab, plane.transform.position, Quaternion.identity );
			airplane.Trail = airplaneTrail;
			if ( airplaneTrail == null ) {
				Debug.LogError( "AIRPLANE TRAIL IS NULL" );
			}
			// Parented to the plane so the trail follows it in flight.
			airplaneTrail.parent = plane;


			// Setup comes last because it reads DestinationAirport and the plane's final position.
			airplane.Setup();

			WorldCamera.Instance.AddAirplane( plane );
		}

		public void SpawnExplosionPickup( Vector3 position )
		{
			// Ceiling of a float draw, so the range 4 to 8 gives whole amounts from 4 to 8.
			int amount = Mathf.CeilToInt( Random.Range( MinMaxResourcesFromPlane.x, MinMaxResourcesFromPlane.y ) );
			// The int overload of Random.Range excludes its maximum, so the index stays valid for
			// AspectTypes; the same index picks the pickup prefab, so WorldResourcePickups must
			// follow AspectTypes' order.
			int aspect = Random.Range( 0, AspectHelper.AspectTypes.Count );
			AspectType type = AspectHelper.AspectTypes[aspect];


			Instantiate( WorldResourcePickups[aspect], position, Quaternion.identity );
			var floatingText = Instantiate( WorldSpaceFloatingTextPrefab, position, Quaternion.identity );
			floatingText.Setup( type, amount );
			Agency.Agency.Instance.AddResource( type, amount );
		}

		Vector3 GetAirport()
		{
			Region r = WorldMap.Instance.GetRandomRegionWithAirports();
			return r.GetRandomAirport();
		}

	}
}
