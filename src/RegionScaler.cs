/*
 * Eases a region's border height and base depth toward targets set by SetTargetScale, moving each
 * a fraction of the remaining gap per frame.
 */
using UnityEngine;

public class RegionScaler : MonoBehaviour {

	public Transform BorderScaleTransform;
	public Transform BaseOffsetTransform;

	public float DesiredOffset = 0;

	public float LerpTimeScale = 5.0f;
	public float DesiredScale = 1.0f;

	protected float BorderScale {
		get {
			return BorderScaleTransform.localScale.y;
		}
		set {
			Vector3 scale = BorderScaleTransform.localScale;
			scale.y = value;
			BorderScaleTransform.localScale = scale;
		}
	}

	protected float BaseOffset {
		get {
			return BaseOffsetTransform.position.z;
		}
		set {
			Vector3 pos = BaseOffsetTransform.position;
			pos.z = value;
			BaseOffsetTransform.position = pos;
		}
	}

	/// <summary>
	/// Sets the target scale.
	/// </summary>
	/// <param name="newScale">New scale.</param>
	public void SetTargetScale( float newScale ) {
		DesiredScale = newScale;
		// The base moves 0.1 along -z per unit of scale: a scale of 2 targets z = -0.2.
		DesiredOffset = -0.10f * newScale;
	}

	/// <summary>
	/// Editor Reset hook: picks the children named "Mesh" and "BorderMsh" as the two targets.
	/// </summary>
	private void Reset() {
		for ( int i = 0; i < transform.childCount; i++ ) {
			Transform t = transform.GetChild( i );
			if ( t.gameObject.name.Equals( "Mesh" ) ) {
				BaseOffsetTransform = t;
			} else if ( t.gameObject.name.Equals( "BorderMsh" ) ) {
				BorderScaleTransform = t;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		float currentScale = BorderScale;

		// The offset only moves while the scale is more than 0.001 from its target, so it stops
		// with the scale.
		if ( Mathf.Abs( currentScale - DesiredScale ) > 0.001f ) {
			BorderScale = Mathf.Lerp( currentScale, DesiredScale, Time.deltaTime * LerpTimeScale );
			BaseOffset = Mathf.Lerp( BaseOffset, DesiredOffset, Time.deltaTime * LerpTimeScale );
		}
	}
}
