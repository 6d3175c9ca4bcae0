/*
 * Marks a UI object as having a tooltip whose text is the localized TooltipKey; its pointer
 * handlers do nothing.
 */
using Agenda.Localization;
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipData : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public string TooltipKey = "Default Tooltip Key";

	public virtual string TooltipValue
	{
		get
		{
			return Locale.Get(TooltipKey);
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}
}
