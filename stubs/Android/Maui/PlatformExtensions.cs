// Stand-in for the phone: MAUI's Android-only Platform.CurrentActivity, which MAUI's net10.0 Platform class lacks. It is
// the activity the stand-in phone created last.
using Android.App;

namespace Microsoft.Maui.ApplicationModel
{
    public static class PlatformExtensions
    {
        extension(Platform)
        {
            public static Activity CurrentActivity => Activity.Current;
        }
    }
}
