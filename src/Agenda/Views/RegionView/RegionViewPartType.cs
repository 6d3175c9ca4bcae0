namespace Agenda.Views.RegionView
{
    /// <summary>
    /// Indexes RegionViewScreen.RegionPartsPerType, so the order must match it.
    /// </summary>
    public enum RegionViewPartType
    {
        GraphInfluence,
        GraphPower,
        OperationSetup,
        OperationsList
    }
}
