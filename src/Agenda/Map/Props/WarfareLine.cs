/*
 * Draws a scrolling line between the two regions of one WarfareState, with X markers at both ends.
 * Setup places everything and fades the colour in; when WarfareManager reports that same state
 * ended, the fade runs in reverse and the object destroys itself. While a fade runs, Update copies
 * the tween's colour onto the line and markers.
 */
using UnityEngine;
using Advance.Unity.GoTweenExtension;
using Agenda.Warfare;

namespace Agenda.Map.Props
{
	public class WarfareLine : MonoBehaviour
	{

		public LineRenderer LineRenderer;
		public Material Material;
		private WarfareState MyState;

		public Vector2 UvOffsetPerSecond = new Vector2( 1, 0 );
		public float UvXPerUnit = 1.0f;

		public SpriteRenderer StartX, EndX;

		private Transform _startXTransform, _endXTransform;

		public GoTweenSimpleColorProperty TweenColor;

		private bool IsSamplingColor = false;
		// Use this for initialization
		void Start()
		{
			if ( StartX != null )
				_startXTransform = StartX.transform;
			if ( EndX != null )
				_endXTransform = EndX.transform;
		}

		public void Setup( WarfareState state )
		{
			MyState = state;
			WarfareManager.Instance.OnWarfareEnded.AddListener( this.OnWarfareEnded );
			// Reading LineRenderer.material gives this renderer its own material instance, so
			// scrolling and tiling stay per line; Setup must run before Update, which uses it.
			Material = LineRenderer.material;

			LineRenderer.SetVertexCount( 2 );
			Vector3 startingPos = MyState.Region1.WarfarePopupLocation != null ? MyState.Region1.WarfarePopupLocation.position : MyState.Region1.RegionCentralPoint.position;
			Vector3 endingPos = MyState.Region2.WarfarePopupLocation != null ? MyState.Region2.WarfarePopupLocation.position : MyState.Region2.RegionCentralPoint.position;
			LineRenderer.SetPosition( 0, startingPos );
			LineRenderer.SetPosition( 1, endingPos );

			float length = ( startingPos - endingPos ).magnitude;
			// Tiling follows length: a 4-unit line with UvXPerUnit 1 repeats the texture 4 times.
			Material.mainTextureScale = new Vector2( length * UvXPerUnit, 1 );

			// Setup can run before Start, so the marker transforms are fetched here when still
			// missing.
			if ( _startXTransform == null ) {
				_startXTransform = StartX.transform;
			}
			if ( _endXTransform == null ) {
				_endXTransform = EndX.transform;
			}

			_startXTransform.position = startingPos;
			_endXTransform.position = endingPos;

			IsSamplingColor = true;
			TweenColor.StartTweenForward( ( AbstractGoTween t ) => {
				IsSamplingColor = false;
			} );
		}

		void OnWarfareEnded( WarfareState state )
		{
			if ( state == MyState ) {
				IsSamplingColor = true;
				TweenColor.StartTweenReversed( ( AbstractGoTween t ) => {
					Destroy( this.gameObject );
				} );
			}
		}

		void Update()
		{
			Material.mainTextureOffset += Time.deltaTime * UvOffsetPerSecond;
			if ( IsSamplingColor ) {
				SetColor( TweenColor.RendererColor );
			}
		}

		public void SetColor( Color color )
		{
			StartX.color = color;
			EndX.color = color;
			LineRenderer.SetColors( color, color );
		}

		void OnDestroy()
		{
			WarfareManager.Instance.OnWarfareEnded.RemoveListener( this.OnWarfareEnded );
		}
	}
}
