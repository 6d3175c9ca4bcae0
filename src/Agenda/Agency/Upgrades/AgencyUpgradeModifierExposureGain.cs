namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyUpgradeModifierExposureGain : AgencyUpgradeModifierPerLevel
    {
    }
}
