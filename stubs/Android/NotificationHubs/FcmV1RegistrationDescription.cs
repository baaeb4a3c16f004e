// Stand-in for the Azure notification hub client: a registration of a Firebase (FCM v1) token.
namespace Microsoft.Azure.NotificationHubs
{
    public class FcmV1RegistrationDescription : RegistrationDescription
    {
        public FcmV1RegistrationDescription(string fcmV1RegistrationId)
        {
            FcmV1RegistrationId = fcmV1RegistrationId;
        }

        public string FcmV1RegistrationId { get; }
    }
}
