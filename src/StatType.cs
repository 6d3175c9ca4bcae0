/// <summary>
/// Store stats. Each name is the stat's API name in the store.
/// </summary>
public enum StatType
{
    drstrangeloveCounter
}
