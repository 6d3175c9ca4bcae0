namespace Agenda.Timing
{
    /// <summary>
    /// NotSet is the default of every field of this type and makes SetTimeScale do nothing.
    /// InheritPlayerChoice stands for the speed the player picked last.
    /// </summary>
    public enum TimeScale
    {
        NotSet = 0,
        Paused,
        Normal,
        Fast,
        InheritPlayerChoice
    }
}
