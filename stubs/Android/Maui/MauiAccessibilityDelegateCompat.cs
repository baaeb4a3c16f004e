// Stand-in for the phone: MAUI's accessibility delegate for Android views.
using AndroidX.Core.View;

namespace Microsoft.Maui.Platform
{
    public class MauiAccessibilityDelegateCompat : AccessibilityDelegateCompat
    {
    }
}
