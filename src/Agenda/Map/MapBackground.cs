/*
 * Keeps the background shader's gradient centred under the main camera, writing the camera's x and
 * y into the material's _Center only after it has moved more than 0.1 units.
 */
using UnityEngine;

namespace Agenda.Map
{
	public class MapBackground : MonoBehaviour
	{
		
		private Transform _cameraTransform;
		private Renderer _renderer;

		private Vector3 _lastPosition;

		// Use this for initialization
		void Start()
		{
			_cameraTransform = Camera.main.transform;
			_renderer = GetComponent<Renderer>();
		}
		
		// Update is called once per frame
		void Update()
		{
			if ( ( _lastPosition - _cameraTransform.position ).sqrMagnitude > 0.01f ) {
				_lastPosition = _cameraTransform.position;
				SetGradientCenter( _cameraTransform.position );
			}
		}
		
		private void SetGradientCenter( Vector2 position )
		{
			// Writes to sharedMaterial, so every renderer sharing this material sees the change.
			_renderer.sharedMaterial.SetVector( "_Center", new Vector4( position.x, position.y, 0, 0 ) );
		}
	}
}
