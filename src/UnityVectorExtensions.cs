/*
 * Vector extensions: a random float within a Vector2's x to y range, and a sine wave x·sin(2π(z +
 * y·time)) read from a Vector3.
 */
using UnityEngine;

public static class UnityVectorExtensions {
	
	public static void A() {
		Vector2 a = new Vector2( 13, 3);
		Random( a );
	}
	
	public static float Random(this Vector2 v) {
		return UnityEngine.Random.Range( v.x, v.y );
	}
	
	public static float Sine(this Vector3 v, float time) {
		return v.x * Mathf.Sin( (v.z + v.y * time) * 2 * Mathf.PI );
	}
	
}
