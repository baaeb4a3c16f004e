// Stand-in for the phone: an intent handed to the system to start later; the stand-in phone never starts it.
using Android.Content;

namespace Android.App
{
    public class PendingIntent
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent();
        }
    }
}
