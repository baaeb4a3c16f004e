// Stand-in for CommunityToolkit.Maui (not served here): only the members the app calls.
// There is no phone status bar in this build, so the colour is only kept.
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core.Platform;

/// <summary>
/// Sets the colour of the phone's status bar.
/// </summary>
public static class StatusBar
{
    /// <summary>
    /// The colour last set; the stand-in has no status bar to paint.
    /// </summary>
    internal static Color CurrentColor { get; private set; }

    public static void SetColor(Color color)
    {
        CurrentColor = color;
    }
}
