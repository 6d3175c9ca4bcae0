namespace Agenda.Operations
{
    /// <summary>
    /// Saved as its integer value, so the order must stay.
    /// </summary>
    public enum OperationState
    {
        Setup,
        Planning,
        Execution,
        Finished
    }
}
