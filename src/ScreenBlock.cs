using System.Collections;

using UnityEngine;

/// <summary>
/// Screen block using a button as image, the button is used as a shortcut for the EscapeManager flow
/// </summary>
public class ScreenBlock : MonoBehaviour {
	public static ScreenBlock Instance;

	public GameObject BlockButton;

	// Use this for initialization
	void Awake () {
		// The most recent Awake becomes the shared instance.
		Instance = this;
	}

	public void BlockScreen(bool block = true) {
		BlockButton.SetActive(block);
	}

	/// <summary>
	/// WaitForSeconds counts scaled time. The coroutine stops if this GameObject is deactivated
	/// before the delay ends.
	/// </summary>
	public void BlockScreenDelayed(float delay, bool block) {
		StartCoroutine(BlockDelayed(delay, block));
	}
	
	IEnumerator BlockDelayed(float delay, bool block) {
		yield return new WaitForSeconds(delay);
		BlockScreen(block);
	}
}
