/*
 * Holds inspector data for tutorial button colouring: a sampled colour block and button, plus a
 * preset block with a black normal colour and half-transparent greys.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialButtonColoring : MonoBehaviour 
{
	[Header("Sampled Values")]
	public ColorBlock SampledColorBlock;
	public Button SampledButton;

	[Header("Values To Set")]
	public ColorBlock ButtonColorBlock = new ColorBlock
	{
		normalColor = Color.black,
		highlightedColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
		pressedColor = new Color(0.75f, 0.75f, 0.75f, 0.5f),
		disabledColor = new Color(0f, 0f, 0f, 0.5f),
		colorMultiplier = 1f,
		fadeDuration = 0.1f
	};
}
