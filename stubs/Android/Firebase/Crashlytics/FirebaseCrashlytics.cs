// Stand-in for the phone: Crashlytics. What it would send goes to logcat.
using Android.Util;
using Java.Lang;

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics
    {
        private const string Tag = "FirebaseCrashlytics";

        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();

        public void SetCrashlyticsCollectionEnabled(bool enabled)
        {
        }

        public void SendUnsentReports()
        {
        }

        public void RecordException(Throwable throwable)
        {
            Log.Debug(Tag, "Recorded exception: " + throwable.Message);
        }

        public void SetUserId(string identifier)
        {
            Log.Debug(Tag, "User id: " + identifier);
        }
    }
}
