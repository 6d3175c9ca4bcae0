/*
 * Appends a formatted number to the localized tooltip text, e.g. Number 7 adds " 07%".
 */
using UnityEngine;

public class TooltipDataNumber : TooltipData {
	public float Number;
	public string NumberFormat = "00";
	public string Prefix = " ";
	public string Suffix = "%";

	public override string TooltipValue
	{
		get
		{
			return base.TooltipValue + Prefix + Number.ToString(NumberFormat) + Suffix;
		}
	}
}
