// Stand-in for the phone: system settings. The stand-in phone keeps its animation scales at their defaults and has a
// fixed Android id.
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public const string ActionAccessibilitySettings = "android.settings.ACCESSIBILITY_SETTINGS";

        public static class Global
        {
            public static float GetFloat(ContentResolver cr, string name, float def)
            {
                return def;
            }
        }

        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? "5f3a9c1e2b7d4e60" : null;
            }
        }
    }
}
