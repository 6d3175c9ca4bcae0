/// <summary>
/// Scene build indices, in build order.
/// </summary>
public enum ELevels
{
    Splash = 0,
    Mainmenu = 1,
    Gameplay = 2
}
