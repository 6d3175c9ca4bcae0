/*
 * Names the interface colours by position: GetColor casts the value to an int, so AspectEconomy
 * reads Colors[0].
 */
namespace Advance.Unity.UI.Theme
{
    /// <summary>
    /// Index into UIThemeManager.Colors.
    /// </summary>
    public enum UIColorElementType
    {
        AspectEconomy,
        AspectPolitics,
        AspectMilitary,
        AspectScience,
        AspectMedia,
        /// <summary>
        /// Inserting or reordering values shifts every later colour index in UIThemeManager.Colors.
        /// </summary>
        DataPositiveChange,
        DataNegativeChange
    }
}
