// Stand-in for the phone: an intent handed to the system to start later. Sending it (as tapping its notification does)
// hands the intent to the app's running activity, as Android does for a single-top activity that is on top.
using Android.Content;

namespace Android.App
{
    public class PendingIntent
    {
        private Intent _intent;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent { _intent = intent };
        }

        public void Send()
        {
            Console.WriteLine($"[phone] deliver {_intent}");
            Activity.Current?.PerformNewIntent(_intent);
        }
    }
}
