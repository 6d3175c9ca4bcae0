using System;
using System.Collections.Generic;

/// <summary>
/// An L-system rule: LeftSideValue is replaced by one of its right sides.
/// </summary>
[Serializable]
public class GrammarRule
{
    public string LeftSideValue = string.Empty;
    public List<GrammarRightSide> RightSides = new List<GrammarRightSide>();

    /// <summary>
    /// Each right side is equally likely. RightSides must not be empty.
    /// </summary>
    public GrammarRightSide GetRandomRightSide()
    {
        return RightSides[UnityEngine.Random.Range(0, RightSides.Count)];
    }
}
