/*
 * Moves a satellite in a straight tween to EndingPoint and destroys it on arrival, with the tween
 * speed following the game's time factor each frame.
 */
using UnityEngine;
using Agenda.Timing;

namespace Agenda.Map.Props
{
	public class Satellite : MonoBehaviour {

		[HideInInspector]
		public Vector3 StartingPoint,
					EndingPoint;

		public Vector2 Speed;
		private float speed;

		private GoTween moveTween;

		public Vector2 RandomRotationAngleOffset = new Vector2( 90, 90 );
		public Transform ChildGraphic;

		// Use this for initialization
		void Start () {
			// StartingPoint and EndingPoint must be set before Start; SatelliteManager assigns
			// them right after Instantiate.
			speed = Random.Range( Speed.x, Speed.y );

			float dist = Vector3.Distance( StartingPoint, EndingPoint );
			GoTweenConfig config = new GoTweenConfig();
			config.position( EndingPoint );
			// Duration is distance over speed: 20 units at speed 4 take 5 seconds at time factor
			// 1.
			moveTween = Go.to( transform, dist / speed, config );
			moveTween.setOnCompleteHandler( ( AbstractGoTween t ) => {
				Destroy( gameObject );
			});

			Vector2 terrainVector = EndingPoint - transform.position;
			float angle = Mathf.Atan2( terrainVector.y, terrainVector.x ) * Mathf.Rad2Deg;
			ChildGraphic.rotation = Quaternion.Euler( 0, 0, angle + Utility.RandomValue( RandomRotationAngleOffset ) );
		}

		void Update()
		{
			moveTween.timeScale = TimeManager.Instance.TimeFactor;
		}
	}
}
