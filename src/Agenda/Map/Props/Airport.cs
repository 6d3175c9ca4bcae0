/*
 * Pooled airport marker that grows in through its scale tween whenever it is spawned and, on
 * Disappear, shrinks to zero and despawns itself once the shrink completes.
 */
using UnityEngine;
using Advance.Unity.GoTweenExtension;
using Agenda.Warfare;

namespace Agenda.Map.Props
{
	public class Airport : MonoBehaviour
	{
		public float DisappearDuration;
		public GoEaseType DisappearEaseType;
		public GoTweenSimpleScale TweenScale;

		private Transform _myTransform;
		// Use this for initialization
		void Awake()
		{
			_myTransform = transform;
		}

		void OnSpawned()
		{
			TweenScale.StartTween();
		}

		public void Disappear()
		{
			GoTweenConfig config = new GoTweenConfig();
			config.scale( 0, false );
			config.setEaseType( DisappearEaseType );
			GoTween tween = Go.to( _myTransform, DisappearDuration, config );
			// Pinned at 1, unlike the satellite's tween, which follows the time factor.
			tween.timeScale = 1.0f;
			tween.setOnCompleteHandler( ( AbstractGoTween t ) => {
				AdvancePool.Instance.Despawn( _myTransform );
			} );
		}
	}
}
