using System;
using System.Collections.Generic;

/// <summary>
/// One replacement of a grammar rule: the entries that take the place of its left side.
/// </summary>
[Serializable]
public class GrammarRightSide
{
    public List<RightSideData> RightSideData = new List<RightSideData>();
}
