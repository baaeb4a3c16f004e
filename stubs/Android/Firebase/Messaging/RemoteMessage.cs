// Stand-in for the phone: a push message, read from a bundle as FCM delivers it: "from", the notification's
// "gcm.notification.title"/"gcm.notification.body", and the data keys.
using Android.OS;

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        private const string NotificationPrefix = "gcm.notification.";

        private readonly Bundle _bundle;

        public RemoteMessage(Bundle bundle)
        {
            _bundle = bundle;
        }

        public string From => _bundle.GetString("from");

        public IDictionary<string, string> Data => _bundle.KeySet()
            .Where(key => key != "from" && !key.StartsWith("gcm.") && !key.StartsWith("google."))
            .ToDictionary(key => key, key => _bundle.GetString(key));

        public Notification GetNotification()
        {
            var title = _bundle.GetString(NotificationPrefix + "title");
            var body = _bundle.GetString(NotificationPrefix + "body");
            return title == null && body == null ? null : new Notification(title, body);
        }

        public class Notification
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }

            public string Body { get; }
        }
    }
}
