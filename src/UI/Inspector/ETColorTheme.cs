/*
 * Lists the color themes available to the inspector.
 */
namespace IXRARIX.UI.Inspector
{
    public enum ETColorTheme
    {
        VATheme,
        BlueTheme,
        GrayTheme
    }
}
