// Stand-in for the phone: the service Firebase hands push messages to. The host program or a test delivers a push by
// calling OnMessageReceived.
using Android.App;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}
