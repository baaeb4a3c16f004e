using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using Microsoft.Azure.NotificationHubs;
using Android.Gms.Extensions;

using PowerSnap.Interfaces;
using System.Security.Cryptography;

namespace PowerSnap.Platforms
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]

    public class FirebaseMessagingService : Firebase.Messaging.FirebaseMessagingService
    {
        const string Tag = "MyFirebaseMsgService";
        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(Tag, "From: " + message.From);

            if (message.GetNotification() != null)
            {
                Log.Debug(Tag, "Notification Message Body: " + message.GetNotification().Body);
                SendNotification(message.GetNotification().Title, message.GetNotification().Body, message.Data);
            }
            else
            {
                SendNotification(message.Data.Values.FirstOrDefault(), message.Data.Values.FirstOrDefault(), message.Data);
            }
        }

        void SendNotification(string title, string body, IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(MainActivity));

            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.SingleTop);
            PendingIntent pendingIntent;
            if ((int)Build.VERSION.SdkInt >= 31)
            {
                pendingIntent = PendingIntent.GetActivity(this, RandomNumberGenerator.GetInt32(0, 9999), intent, PendingIntentFlags.Mutable);

            }
            else
            {
                pendingIntent = PendingIntent.GetActivity(this, RandomNumberGenerator.GetInt32(0, 9999), intent, PendingIntentFlags.OneShot);
            }
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.Channel_Id)

                .SetContentTitle(title)
                .SetSmallIcon(Resource.Drawable.appicon_mono)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            notificationManager.Notify(RandomNumberGenerator.GetInt32(0, 9999), notificationBuilder.Build());
        }

        /// <summary>
        /// Sends the registration to server.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="userId">The userId.</param>
        internal static async Task<string> SendRegistrationToServer(string token, string userId)
        {
            // Register device for notification 
            NotificationHubClient hubClient = NotificationHubClient.CreateClientFromConnectionString("Endpoint=sb://notificationhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>", "MobileAppPush");
            var tags = new List<string>
            {
                userId
            };
            var registration = new FcmV1RegistrationDescription(token) { Tags = new HashSet<string>(tags) };
            FcmV1RegistrationDescription registrationResult;
            if (App.MultipleDeviceCase)
            {
                registrationResult = await hubClient.CreateOrUpdateRegistrationAsync(registration);
            }
            else
            {
                registrationResult = await hubClient.CreateRegistrationAsync(registration);
            }

            var regId = registrationResult.RegistrationId;
            App.Services.AppCache.State.AndroidNotificationRegId = regId;
            await App.Services.AppCache.Save();
            Log.Debug(Tag, $"Successful registration of ID {regId}");
            return regId;
        }        
    }
    public class NotificationsInterface : INotificationsInterface
    {
        public bool RegisteredForNotifications()
        {
            var notificationManagerCompat = NotificationManagerCompat.From(Android.App.Application.Context);
            var enabled = notificationManagerCompat.AreNotificationsEnabled();
            return enabled;
        }
    }

    public static class RegisterNotificationToken
    {
        public static void RegisterToken(string userId)
        {
            try
            {
                Renvetor.ELLETEC.Mobile.Core.Helpers.ThreadingHelpers.InvokeOnMainThreadAsync(async () => {

                    var token = await global::Firebase.Messaging.FirebaseMessaging.Instance.GetToken();

                    // Update notification id, register device for push notifications
                    _ = FirebaseMessagingService.SendRegistrationToServer(token.ToString(), userId);
                });
            }
            catch {}
        }
    }
}
