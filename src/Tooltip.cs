/*
 * Keeps a tooltip panel at the mouse position every frame, clamped so it stays on screen.
 * SetTooltip fills the text from a TooltipData and shows the panel; HideTooltip hides it, and both
 * reposition first.
 */
using UnityEngine.UI;
using UnityEngine;

public class Tooltip : MonoBehaviour {
	public Text UIText;
	private RectTransform _myRectTransform;

	public Vector3 PositionShiftAbsolute = new Vector3(0, 0, 0);
	public Vector2 PositionShiftRelative = new Vector2(0, 0);

	/// <summary>
	/// Looked up on first access and cached.
	/// </summary>
	public RectTransform MyRectTransform
	{
		get
		{
			if (_myRectTransform == null)
			{
				_myRectTransform = GetComponent<RectTransform>();
			}
			return _myRectTransform;
		}
	}

	public void SetTooltip(TooltipData data)
	{
		UIText.text = data.TooltipValue;

		RestrictScreenSpacePosition(Input.mousePosition + PositionShiftAbsolute);
		gameObject.SetActive(true);
	}

	private void RestrictScreenSpacePosition(Vector2 position)
	{
		Vector2 oldPosition = position;

		Vector2 screenResolution = new Vector2(Screen.width, Screen.height);

		Vector2 borderMinPosition = Vector2.zero;
		Vector2 borderMaxPosition = screenResolution;

		// Half the panel size in screen units, scaled by lossyScale.
		Vector2 shiftOffset = MyRectTransform.sizeDelta/2;
		shiftOffset.x *= transform.lossyScale.x;
		shiftOffset.y *= transform.lossyScale.y;
		// PositionShiftRelative is measured in half sizes; x of 1 moves the panel right by half
		// its scaled width.
		oldPosition += new Vector2(shiftOffset.x*PositionShiftRelative.x, shiftOffset.y*PositionShiftRelative.y);

		// With a 1920 wide screen and a 200 wide panel at scale 1, x is clamped to 100 through
		// 1820.
		borderMaxPosition -= shiftOffset;
		borderMinPosition += shiftOffset;
		
		//clamp values
		oldPosition.x = Mathf.Clamp(oldPosition.x, borderMinPosition.x, borderMaxPosition.x);
		oldPosition.y = Mathf.Clamp(oldPosition.y, borderMinPosition.y, borderMaxPosition.y);
		transform.position = oldPosition;
	}

	public void HideTooltip() {
		RestrictScreenSpacePosition(Input.mousePosition + PositionShiftAbsolute);
		gameObject.SetActive(false);
	}

	private void Update()
	{
		RestrictScreenSpacePosition(Input.mousePosition + PositionShiftAbsolute);
	}
}
