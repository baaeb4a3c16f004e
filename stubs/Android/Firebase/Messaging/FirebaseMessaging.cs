// Stand-in for the phone: Firebase Cloud Messaging. The stand-in phone's registration token is fixed.
namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public Android.Gms.Tasks.Task GetToken()
        {
            return new Android.Gms.Tasks.Task("standin-fcm-token-5f3a9c1e2b7d4e60");
        }
    }
}
