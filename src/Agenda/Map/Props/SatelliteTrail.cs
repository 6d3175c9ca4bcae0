/*
 * Keeps a trail object on its satellite's position after each frame's updates and destroys itself
 * once the satellite is gone or no TrailRenderer is present.
 */
using UnityEngine;

namespace Agenda.Map.Props
{
	public class SatelliteTrail : MonoBehaviour
	{

		[HideInInspector]
		public Satellite Satellite;

		private Transform _satelliteTransform,
			_myTransform;

		private TrailRenderer _trailRenderer;

		public void SetSatellite( Satellite satellite )
		{
			this.Satellite = satellite;
			_satelliteTransform = this.Satellite.transform;
		}

		// Use this for initialization
		void Start()
		{
			_myTransform = transform;
			_trailRenderer = GetComponent<TrailRenderer>();
		}

		// Update is called once per frame
		void LateUpdate()
		{
			if ( _trailRenderer == null ) {
				Destroy( gameObject );
				return;
			}

			// Unity's null check is true for a destroyed Satellite, so the trail ends when the
			// satellite finishes its flight.
			if ( this.Satellite != null ) {
				_myTransform.position = _satelliteTransform.position;
			} else {
				Destroy( gameObject );
			}
		}
	}
}
