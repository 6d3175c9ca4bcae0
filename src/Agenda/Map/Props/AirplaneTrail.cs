/*
 * Returns a detached airplane trail to the pool after waiting the TrailRenderer's own time, the
 * span over which its segments fade, so the last segment is gone first.
 */
using UnityEngine;
using System.Collections;

namespace Agenda.Map.Props
{
	public class AirplaneTrail : MonoBehaviour
	{
		private Transform _myTransform;

		public TrailRenderer MyTrailRenderer;

		void Awake()
		{
			_myTransform = transform;
		}

		public void StartDespawn()
		{
			StartCoroutine( "DespawnTimed" );
		}

		IEnumerator DespawnTimed()
		{
			yield return new WaitForSeconds( MyTrailRenderer.time );
			AdvancePool.Instance.Despawn( _myTransform );
		}
	}
}
