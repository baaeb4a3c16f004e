// Stand-in for CommunityToolkit.Maui (not served here): only the members the app calls.
namespace CommunityToolkit.Maui.Core;

/// <summary>
/// Colour of the status bar's text and icons.
/// </summary>
public enum StatusBarStyle
{
    Default,
    LightContent
}
