/*
 * Applies a custom cursor texture once and keeps a single instance across scene loads, destroying
 * later duplicates; OnValidate logs an error in the editor when the hotspot falls outside the
 * texture.
 */
using UnityEngine;

public class CustomCursor : MonoBehaviour
{
	static CustomCursor Instance;

	public Texture2D CursorTexture;
	public Vector2 CursorHotspot = Vector2.zero;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;

			if (CursorTexture != null)
			{
				Cursor.SetCursor(CursorTexture, CursorHotspot, CursorMode.Auto);
			}

			DontDestroyOnLoad(this.gameObject);
		}
		else if (Instance != this)
		{
			Debug.LogError("Destroying Custom Cursor - duplicate found in Awake().");
			Destroy(this.gameObject);
		}
	}

	void OnValidate()
	{
		if (CursorTexture != null)
		{
			// The width and height themselves are accepted, so a hotspot exactly on the far edge
			// passes.
			if (CursorHotspot.x < 0 || CursorHotspot.x > CursorTexture.width
				|| CursorHotspot.y < 0 || CursorHotspot.y > CursorTexture.height)
			{
				Debug.LogError("Cursor Hotspot is outside of the Cursor Texture dimensions ("
					+ CursorTexture.width + "," + CursorTexture.height + ")");
			}
		}
	}
}
