using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// Touch feedback effect; MauiProgram maps it to the platform's TouchEffect.
/// </summary>
public class CommonTouchEffect : RoutingEffect
{
}
