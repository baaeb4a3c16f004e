// Stand-in for the phone: the notification service. It keeps the channels, prints each notification it shows and keeps
// it among the active ones (the status bar).
using Android.Content;

namespace Android.App
{
    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        private readonly List<Android.Service.Notification.StatusBarNotification> _active = new List<Android.Service.Notification.StatusBarNotification>();

        public static NotificationManager FromContext(Context context)
        {
            return Instance;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            _channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            if (!_channels.ContainsKey(notification.ChannelId))
            {
                // As on Android 8 and later, a notification on a channel that was never created is not shown.
                Android.Util.Log.Error("NotificationService", "No Channel found for " + notification.ChannelId);
                return;
            }
            Console.WriteLine($"[phone] notification {id} on {notification.ChannelId}: {notification.Title}: {notification.Text}");
            _active.Add(new Android.Service.Notification.StatusBarNotification(id, notification));
        }

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications()
        {
            return _active.ToArray();
        }
    }
}
