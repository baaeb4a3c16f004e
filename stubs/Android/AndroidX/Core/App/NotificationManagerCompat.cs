// Stand-in for the phone: notifications are enabled for the app on the stand-in phone.
using Android.Content;

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        public bool AreNotificationsEnabled()
        {
            return true;
        }
    }
}
