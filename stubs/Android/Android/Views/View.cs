// Stand-in for the phone: a native view. Nothing creates one on net10.0, where MAUI's handlers have no platform views.
using Android.Content;
using AndroidX.Core.View;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public string ContentDescription { get; set; }

        internal AccessibilityDelegateCompat AccessibilityDelegate { get; set; }
    }
}
