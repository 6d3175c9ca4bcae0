namespace Agenda.Simulation.Setup
{
    /// <summary>
    /// Starting power band of a region aspect. RegionStartingValuesManager spreads the values
    /// evenly over 0..1, so they must stay contiguous from 0.
    /// </summary>
    public enum RegionStartingValueRange
    {
        VeryLow,
        Low,
        Medium,
        High,
        VeryHigh
    }
}
