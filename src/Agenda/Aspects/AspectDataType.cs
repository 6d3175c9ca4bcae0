namespace Agenda.Aspects
{
    /// <summary>
    /// The value of an aspect that an AspectModifier changes.
    /// </summary>
    public enum AspectDataType
    {
        Influence,
        Power,
        PowerTrend,
        ResourceGain
    }
}
