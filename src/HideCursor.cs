/*
 * Shows or hides the system cursor by scene index on wake and after each level load, with an
 * optional key to flip it by hand.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideCursor : MonoBehaviour
{
	public bool EnableToggleKey = false;
	public KeyCode ToggleHideCursorKey = KeyCode.Backspace;
	public List<int> CursorHiddenInSceneIds = new List<int>() { 0 };  //Hide in Main Menu

	void Awake()
	{
		CheckCursorVisibility();
	}

	void Update()
	{
		if (EnableToggleKey && Input.GetKeyDown(ToggleHideCursorKey))
		{
			Cursor.visible = !Cursor.visible;
		}
	}

	void OnLevelWasLoaded(int i)
	{
		CheckCursorVisibility();
	}

	private void CheckCursorVisibility()
	{
		// A manual toggle lasts only until the next level load resets visibility.
		if (CursorHiddenInSceneIds.Contains(Application.loadedLevel))
		{
			Cursor.visible = false;
		}
		else
		{
			Cursor.visible = true;
		}
	}
}
