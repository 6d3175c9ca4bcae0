namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// The factor an upgrade modifier changes, one per factor dictionary of AgencyUpgradeManager.
    /// </summary>
    public enum AgencyUpgradeModifierType
    {
        OperationCost,
        OperationDuration,
        ResourceProduction,
        ResourceGain,
        InfluenceGain,
        PowerTrendGain,
        PowerGain
    }
}
