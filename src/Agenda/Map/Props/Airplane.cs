/*
 * Flies one pooled airplane along an arc between two airports, advancing with the game's time
 * factor and possibly shot down on day ticks. Setup must run after StartAirport,
 * DestinationAirport and Trail are assigned; it fixes speed, heading, flight time and arc height.
 * When the flight time has elapsed, Disappear shrinks the plane and both airports away. Explode
 * instead removes everything at once, and canExplode keeps the two endings from overlapping.
 */
using UnityEngine;
using Agenda.Warfare;
using Agenda.Regions;
using Agenda.Timing;
using Advance.Unity.GoTweenExtension;

namespace Agenda.Map.Props
{
	public class Airplane : MonoBehaviour
	{
		public GoTweenSimpleScale TweenScale;

		[HideInInspector]
		public Airport StartAirport;
		[HideInInspector]
		public Airport DestinationAirport;
		[HideInInspector]
		public Transform Trail;

		[Header("Speed Range")]
		public Vector2 SpeedRange;

		[Header( "Disappear" )]
		public float DissapearDuration;
		public GoEaseType DissapearEaseType;
		private GoTween _disappearTween;

		[Header( "Destroy" )]
		public Vector2 MinMaxDestroyChance;
		private float _destroyChance;
		private bool canExplode = false;

		private Transform _myTransform;
		[Header( "Arc" )]
		public AnimationCurve ArcCurve;
		private Vector3 _startPosition;
		private Vector3 _destinationPosition;
		private float _currentDuration = 0;
		private float _duration = 5.0f;
		private float _arcHeight;
		public Vector2 ArcHeightRange = new Vector2( 1.0f, 2.0f );
		public bool DoScaleHeightByDistance = true;
		public float HeightPerDistance = 0.05f;

		private Vector3 _rotationOffset = new Vector3( 1, 0, 1 );

		private bool _didDisappearStart = false;

		void Awake()
		{
			_myTransform = transform;
		}

		public void Setup()
		{
			if ( _myTransform == null ) {
				_myTransform = transform;
			}

			Transform airportTransform = DestinationAirport.transform;

			// Speed
			float speed = Random.Range( SpeedRange.x, SpeedRange.y );

			// Angle
			Vector2 terrainVector = airportTransform.position - _myTransform.position;
			float angle = Mathf.Atan2( terrainVector.y, terrainVector.x );
			_myTransform.localEulerAngles = new Vector3( 0, 0, angle * Mathf.Rad2Deg );

			// Give it a chance to get shot down
			float distance = Vector3.Distance( airportTransform.position, _myTransform.position );

			// A chance of 0 or less skips the day listener, so such a plane is never shot down.
			_destroyChance = Random.Range( MinMaxDestroyChance.x, MinMaxDestroyChance.y );
			if ( _destroyChance > 0 ) {
				TimeManager.Instance.OnDayTick.AddListener( this.DayTick );
			}

			canExplode = true;

			TweenScale.StartTween();

			_currentDuration = 0;
			// Flight time is in time-factor-scaled seconds: a 10-unit trip at speed 2 lasts 5,
			// which is 2.5 real seconds at a time factor of 2.
			_duration = distance / speed;
			_destinationPosition = airportTransform.position;
			_startPosition = _myTransform.position;

			if ( DoScaleHeightByDistance ) {
				// With the default 0.05 per unit, a 10-unit trip arcs 0.5 units along -z.
				_arcHeight = distance * HeightPerDistance;
			} else {
				_arcHeight = Random.Range( ArcHeightRange.x, ArcHeightRange.y );
			}

			_didDisappearStart = false;
		}

		void OnEnable()
		{
			_currentDuration = 0;
		}
		
		void Update()
		{
			if ( _currentDuration > _duration ) {
				if ( _didDisappearStart == false ) {
					Disappear();
				}
			} else {

				// A time factor of 0 or below freezes the plane in place, rotation included.
				if ( TimeManager.Instance.TimeFactor > 0 ) {
					float t = _currentDuration / _duration;
					_myTransform.position = Vector3.Lerp( _startPosition, _destinationPosition, t ) + ( Vector3.back * ArcCurve.Evaluate( t ) * _arcHeight );
					_currentDuration += Time.deltaTime * TimeManager.Instance.TimeFactor;
					t = _currentDuration / _duration;

					Vector3 destination = Vector3.Lerp( _startPosition, _destinationPosition, t ) + ( Vector3.back * ArcCurve.Evaluate( t ) * _arcHeight );
					destination = destination - _myTransform.position;
					// When the step is almost zero, a fixed forward direction stands in so
					// LookRotation is never given a zero vector.
					if ( destination.sqrMagnitude < 0.0001f ) {
						destination = Vector3.forward;
					}
					// Faces the next point with -z as up, then applies a fixed (90, 0, 90) Euler
					// turn on top.
					_myTransform.rotation = Quaternion.LookRotation( destination, Vector3.back ) * Quaternion.Euler( _rotationOffset * 90 );

				}

			}
		}

		private void DayTick()
		{
			// Random.value lies in [0, 1], so a chance of 0.1 shoots the plane down on about one
			// day in ten, without pickups.
			if ( _destroyChance > Random.value ) {
				Explode( false );
			}
		}

		void OnDespawned()
		{
			// Stops a pending shrink and drops the day listener so a pooled instance does not keep
			// reacting after reuse.
			if ( _disappearTween != null ) {
				Go.removeTween( _disappearTween );
			}

			TimeManager.Instance.OnDayTick.RemoveListener( this.DayTick );
		}

		void OnDestroy()
		{
			if ( _disappearTween != null ) {
				Go.removeTween( _disappearTween );
			}
		}

		public void Disappear()
		{
			_didDisappearStart = true;
			if ( Trail == null ) {
				Debug.LogError( "TRAIL IS NULL" );
			}
			// The trail is reparented off the plane so it can finish fading on its own after the
			// plane is despawned.
			Trail.parent = _myTransform.parent;
			Trail.GetComponent<AirplaneTrail>().StartDespawn();
			Trail = null;

			canExplode = false;
			StartAirport.Disappear();
			DestinationAirport.Disappear();
			StartAirport = null;
			DestinationAirport = null;

			GoTweenConfig disappearConfig = new GoTweenConfig();
			disappearConfig.scale( 0, false );
			disappearConfig.setEaseType( DissapearEaseType );
			WorldCamera.Instance.RemoveAirplane( _myTransform );
			// The plane returns to the pool only when the shrink tween completes.
			_disappearTween = new GoTween( _myTransform, DissapearDuration, disappearConfig, ( AbstractGoTween t ) => {
				AdvancePool.Instance.Despawn( _myTransform );
			} );
			Go.addTween( _disappearTween );
		}

		public void ExplodeResources()
		{
			if ( canExplode ) {
				Explode( true );
			}
		}

		public void Explode( bool shouldSpawnResources )
		{
			if ( !canExplode ) {
				return;
			}

			if ( AirplaneManager.Instance.ExplosionPrefab != null ) {
				AdvancePool.Instance.Spawn( AirplaneManager.Instance.ExplosionPrefab, _myTransform.position + ( Vector3.back * 0.1f ), _myTransform.rotation );
			}

			if ( shouldSpawnResources ) {
				AirplaneManager.Instance.SpawnExplosionPickup( _myTransform.position );
			}

			StartAirport.Disappear();
			DestinationAirport.Disappear();
			// Unlike Disappear, the trail is despawned at once instead of fading.
			if ( Trail != null ) {
				AdvancePool.Instance.Despawn( Trail );
				Trail = null;
			}

			WorldCamera.Instance.RemoveAirplane( _myTransform );
			AdvancePool.Instance.Despawn( _myTransform );

		}
	}
}
