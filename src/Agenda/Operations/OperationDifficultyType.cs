namespace Agenda.Operations
{
    /// <summary>
    /// Indexes OperationManager.OperationDataPerOperationDifficultyType, so the order must match it.
    /// </summary>
    public enum OperationDifficultyType
    {
        Easy,
        Medium,
        Hard
    }
}
