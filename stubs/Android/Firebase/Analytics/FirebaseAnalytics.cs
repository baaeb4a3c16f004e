// Stand-in for the phone: Firebase Analytics. Events go to logcat under "FA", as Analytics logs them in debug mode.
using Android.Content;
using Android.OS;
using Android.Util;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        private const string Tag = "FA";

        private static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return Instance;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            Log.Debug(Tag, $"Logging event: name={name}, params={parameters?.ToString() ?? "Bundle[{}]"}");
        }

        public void SetUserId(string id)
        {
            Log.Debug(Tag, "Setting user id: " + id);
        }
    }
}
