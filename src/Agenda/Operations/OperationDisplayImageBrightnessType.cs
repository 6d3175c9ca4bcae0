namespace Agenda.Operations
{
    /// <summary>
    /// How bright an operation's image is. Indexes OperationManager.ColorPerOperationImageBrightnessType,
    /// the overlay colour laid over the image.
    /// </summary>
    public enum OperationDisplayImageBrightnessType
    {
        Dark,
        Light
    }
}
