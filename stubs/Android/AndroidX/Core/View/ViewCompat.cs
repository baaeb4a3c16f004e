// Stand-in for the phone: gets and sets a view's accessibility delegate.
namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static AccessibilityDelegateCompat GetAccessibilityDelegate(Android.Views.View view)
        {
            return view.AccessibilityDelegate;
        }

        public static void SetAccessibilityDelegate(Android.Views.View view, AccessibilityDelegateCompat accessibilityDelegate)
        {
            view.AccessibilityDelegate = accessibilityDelegate;
        }
    }
}
