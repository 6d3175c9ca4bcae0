/*
 * Holds a list of color entries, each naming an object, a color and an alpha-override flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialColorData
{
	public string ObjectName;
	public Color NewColor;
	public bool OverrideAlpha;
}

public class TutorialColors : MonoBehaviour
{
	public List<TutorialColorData> ColorData = new List<TutorialColorData>();


}
