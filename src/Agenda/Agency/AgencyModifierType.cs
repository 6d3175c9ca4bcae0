namespace Agenda.Agency
{
    /// <summary>
    /// The agency value an AgencyModifier moves. Saves store it, so the order must stay.
    /// </summary>
    public enum AgencyModifierType
    {
        OperationDuration,
        UpgradeEffectIncrease,
        UpgradeEffectReduction,
        WarfarePowerDifference,
        WarfareEntryTime,
        MaximumActiveOperations
    }
}
