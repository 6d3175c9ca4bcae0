namespace Agenda.Aspects
{
    /// <summary>
    /// The five aspects of a region and of the agency's resources. Region.GetAspect indexes the
    /// aspects by this value, so the order must follow AspectHelper.AspectTypes.
    /// </summary>
    public enum AspectType
    {
        Economy,
        Politics,
        Military,
        Science,
        Media
    }
}
