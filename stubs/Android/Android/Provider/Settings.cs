// Stand-in for the phone: system settings. The stand-in phone keeps its animation scales at their defaults; its Android
// id is made once per phone and kept in the phone's folder beside the app's files, so clearing the app's data keeps it.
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
                if (name != AndroidId)
                    return null;
                var file = Path.Combine(Path.GetDirectoryName(FileSystem.Current.AppDataDirectory), "android_id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(file);
            }
        }
    }
}
