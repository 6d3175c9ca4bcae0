/*
 * Shows a popup marker for a region, with a cross when the region is not an ally, and scales it
 * with camera zoom. Setup links the marker to a region and subscribes to the AllyManager event
 * that fires when its ally status changes. HideAndDestroy sets a target scale of zero, and Update
 * eases the scale toward that target and destroys the object once it is nearly zero. OnDestroy
 * removes the zoom and ally listeners that Setup added.
 */
using Advance.Unity.GoTweenExtension;
using Advance.Utilities;
using Advance.Utilities.ShowableElement;
using Agenda.Ally;
using Agenda.Map;
using Agenda.Regions;
using Agenda.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.WorldActivity
{
	public class AllyStartDisplay : MonoBehaviour
	{
		[Header( "UI elements" )]
		public ShowableElementScale ScaleElement;
		public GoTweenSimpleColorGraphic            ButtonColorTween;
		public Image                                Cross;

		[Header( "Position Indicator" )]
		public Transform                            ZoomScalingTransform;
		public float                                ZoomScalingLerp     = 5;

		/// <summary>
		/// Target uniform scale that Update eases toward; it becomes zero once the marker is hiding
		/// for destruction.
		/// </summary>
		float                                       ZoomDesiredScale    = 1f;
		public Vector2                              ZoomMinMaxScale     = new Vector2( 1f, 2f );


		bool _isInitialized;
		/// <summary>
		/// Set by HideAndDestroy; Update destroys the object only after the scale has shrunk below
		/// 0.01.
		/// </summary>
		bool ShouldBeDestroyed;
		Region myRegion;
		/// <summary>
		/// Records which AllyManager event Setup subscribed to, so OnDestroy removes that same
		/// listener.
		/// </summary>
		bool wasAllyOnStart;
		/// <summary>
		/// Cleared by HideAndDestroy, so the zoom, push and pop handlers stop changing scale or
		/// visibility during the shrink.
		/// </summary>
		public bool IsChangingAllowed = true;


		void OnRegionAllyStop( Region region )
		{
			if( region == myRegion )
			{
				HideAndDestroy();
			}
		}

		/// <summary>
		/// Stops the tween, hides the scale element and sets the target scale to zero; the object
		/// is destroyed later, in Update.
		/// </summary>
		void HideAndDestroy()
		{
			ButtonColorTween.StopTween();
			ScaleElement.HideTimed();
			IsChangingAllowed = false;
			ZoomDesiredScale = 0f;
			ShouldBeDestroyed = true;
		}

		void OnRegionStartOpening( Region region )
		{
			if( region == myRegion )
			{
				HideAndDestroy();
			}
		}




		public void Setup( Region region, bool isAlly )
		{
			myRegion = region;
			wasAllyOnStart = isAlly;

			if( isAlly )
			{
				Cross.gameObject.SetActive( false );
			}
			else
			{
				Cross.gameObject.SetActive( true );
			}
			
			// An ally region listens for losing ally status and a non-ally region for gaining it.
			// Both events go to the same handler, which hides and destroys the display when the
			// event is for this region.
			if( isAlly )
			{
				AllyManager.Instance.OnRegionAllyStop.AddListener( OnRegionAllyStop );
			}
			else
			{
				AllyManager.Instance.OnRegionAllyStart.AddListener( OnRegionAllyStop );
			}
	
			// The zoom subscription and the zero starting scale happen only once, so repeated
			// Setup calls add no duplicate listener and the first showing grows in from nothing.
			if( !_isInitialized )
			{
				WorldCamera.Instance.OnDesiredZoomChanged.AddListener( OnDesiredZoomChanged );

				_isInitialized                      = true;
				
				ZoomScalingTransform.localScale       = Vector3.zero;
			}

			ButtonColorTween.StartTween( null );
			ScaleElement.ShowTimed();

			// t is 1 at the window's minimum zoom and 0 at its maximum, so the marker is largest
			// at minimum zoom. A zoom range of 10 to 30 and a zoom of 20 give t 0.5, which is
			// scale 1.5 with the default range of 1 to 2.
			float t = 1f - Mathf.InverseLerp( WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, WorldCamera.Instance.Zoom );
			ZoomDesiredScale = Mathf.Lerp( ZoomMinMaxScale.x, ZoomMinMaxScale.y, t );
		}



		public void OnDesiredZoomChanged( float oldZoom, float newZoom )
		{
			if( IsChangingAllowed == false )
			{
				return;
			}
			float t = 1f - Mathf.InverseLerp( WorldCamera.Instance.CurrentWindow.ZoomRange.Min, WorldCamera.Instance.CurrentWindow.ZoomRange.Max, newZoom );
			ZoomDesiredScale = Mathf.Lerp( ZoomMinMaxScale.x, ZoomMinMaxScale.y, t );
		}


		void OnPop( InterfaceScreen screen )
		{
			if( IsChangingAllowed == false )
			{
				return;
			}

			// Shows the element again only when the interface stack is empty and the element is
			// not already showing or shown.
			if( Interface.Instance.Stack.Count == 0 && (ScaleElement.State != ShowableElementState.Showing && ScaleElement.State != ShowableElementState.Shown)  )
			{
				ButtonColorTween.StartTween( null );
				ScaleElement.ShowTimed();
			}
		}

		void OnPush( InterfaceScreen screen )
		{
			if( IsChangingAllowed == false )
			{
				return;
			}

			if( ScaleElement.State != ShowableElementState.Hidden && ScaleElement.State != ShowableElementState.Hiding )
			{
				ButtonColorTween.StopTween();
				ScaleElement.HideTimed();
			}
		}



		void OnDestroy()
		{
			WorldCamera.Instance.OnDesiredZoomChanged.RemoveListener( OnDesiredZoomChanged );

			if( wasAllyOnStart )
			{
				AllyManager.Instance.OnRegionAllyStop.RemoveListener( OnRegionAllyStop );
			}
			else
			{
				AllyManager.Instance.OnRegionAllyStart.RemoveListener( OnRegionAllyStop );
			}
		}

		void Update()
		{
			// Exponential easing: each frame covers deltaTime × ZoomScalingLerp of the remaining
			// gap, about 0.08 at 60 fps with the default 5. Only the x component is read, since
			// the scale is kept uniform.
			ZoomScalingTransform.localScale = Vector3.one * Mathf.Lerp( ZoomScalingTransform.localScale.x, ZoomDesiredScale, Time.deltaTime * ZoomScalingLerp );

			if( ShouldBeDestroyed )
			{
				// Easing approaches the zero target without reaching it, so a cutoff is needed
				// before destroying.
				if( ZoomScalingTransform.localScale.x < 0.01f )
				{
					Debug.Log( "Destroying ally start display popup" );
					Destroy( this.gameObject );
				}
			}
		}
	}
}
