/*
 * Each frame, after updates, finds the TooltipData under the mouse by raycasting the listed
 * GraphicRaycasters and the current EventSystem. It shows or hides the single shared Tooltip only
 * when that target changes. Instance is set in Awake to the last manager that woke.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine;

public class TooltipManager : MonoBehaviour {
	public static TooltipManager Instance;

	public Tooltip Tooltip;
	public TooltipData LastTooltipData;
	public bool IsTooltipEnabled = true;
	public bool UseRaycasts = true;
	public List<GraphicRaycaster> Raycasters = new List<GraphicRaycaster>();
	/// <summary>
	/// Starts at -1 on every axis so the first comparison with the mouse position differs.
	/// </summary>
	public Vector3 LastRaycastPosition = -Vector3.one;
	public bool RaycastAlways = true;

	public void SetTooltipEnabled(bool value)
	{
		if (value != IsTooltipEnabled)
		{
			// Hides only when going from enabled to disabled; re-enabling shows nothing until the
			// target under the mouse changes.
			if (IsTooltipEnabled)
			{
				HideTooltip();
			}
			IsTooltipEnabled = value;
		}
	}

	public void ShowTooltip(TooltipData data)
	{
		if (IsTooltipEnabled)
		{
			Tooltip.SetTooltip(data);
		}
	}

	public void HideTooltip()
	{
		Tooltip.HideTooltip();
	}

	private void Awake()
	{
		Instance = this;
	}

	private void LateUpdate()
	{
		if (UseRaycasts)
		{
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = Input.mousePosition;
			if (RaycastAlways || LastRaycastPosition != Input.mousePosition)
			{
				LastRaycastPosition = Input.mousePosition;

				//clear the null references
				for (int i = Raycasters.Count - 1; i >= 0; i--)
				{
					if (Raycasters[i] == null)
					{
						Raycasters.RemoveAt(i);
					}
				}
				
				List<RaycastResult> results = new List<RaycastResult>();
				for (int i = 0; i < Raycasters.Count; i++)
				{
					Raycasters[i].Raycast(pointerEventData, results);
				}
				
				EventSystem.current.RaycastAll(pointerEventData, results);

				TooltipData findData = null;
				// The first result with a TooltipData on its object or a parent wins.
				for (int i = 0; i < results.Count; i++)
				{
					RaycastResult result = results[i];
					TooltipData tooltip = result.gameObject.GetComponentInParent<TooltipData>();
					if (tooltip != null)
					{
						findData = tooltip;
						break;
					}
				}
				// Shows or hides only on a change of target, so the tooltip text is not refreshed
				// while the mouse stays over the same object.
				if (LastTooltipData != findData)
				{
					LastTooltipData = findData;
					if (LastTooltipData == null)
					{
						HideTooltip();
					}
					else
					{
						ShowTooltip(LastTooltipData);
					}
				}
			}
		}
	}
}
