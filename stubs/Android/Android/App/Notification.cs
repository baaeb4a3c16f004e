// Stand-in for the phone: a built notification.
namespace Android.App
{
    public class Notification
    {
        public string ChannelId { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        /// <summary>What tapping the notification starts.</summary>
        public PendingIntent ContentIntent { get; internal set; }
    }
}
