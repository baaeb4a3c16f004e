// Stand-in for the phone: a view's accessibility delegate.
using AndroidX.Core.View.Accessibility;

namespace AndroidX.Core.View
{
    public class AccessibilityDelegateCompat
    {
        public virtual void OnInitializeAccessibilityNodeInfo(Android.Views.View host, AccessibilityNodeInfoCompat info)
        {
        }
    }
}
