/*
 * Starts the colour and scale tweens together each time OnSpawned is received.
 */
using UnityEngine;
using Advance.Unity.GoTweenExtension;

public class AirplaneExplosion : MonoBehaviour {
	public GoTweenSimpleColor TweenColor;
	public GoTweenSimpleScale TweenScale;

	void OnSpawned()
	{
		TweenColor.StartTween();
		TweenScale.StartTween();
	}
}
