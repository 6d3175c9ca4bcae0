using System;

/// <summary>
/// One entry of a production: a call of the rule named NonTerminatingSign.
/// </summary>
[Serializable]
public class RightSideData
{
    public enum RightSideCommand
    {
        NonTerminatingCall
    }

    public RightSideCommand Command;
    public string NonTerminatingSign = string.Empty;

    public RightSideData()
    {
    }

    /// <summary>
    /// A call of the rule whose left side is nonTerminatingSign.
    /// </summary>
    public RightSideData(string nonTerminatingSign)
    {
        Command = RightSideCommand.NonTerminatingCall;
        NonTerminatingSign = nonTerminatingSign;
    }

    public override string ToString()
    {
        return Command + " " + NonTerminatingSign;
    }
}
