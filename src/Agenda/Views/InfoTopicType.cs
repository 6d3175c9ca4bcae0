namespace Agenda.Views
{
    /// <summary>
    /// The topics of the info screen. Indexes InfoScreen.InfoParts, so the order must match it.
    /// </summary>
    public enum InfoTopicType
    {
        Power,
        Influence
    }
}
