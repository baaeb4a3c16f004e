// Stand-in for the Azure notification hub client: a device registration.
namespace Microsoft.Azure.NotificationHubs
{
    public abstract class RegistrationDescription
    {
        public ISet<string> Tags { get; set; }

        public string RegistrationId { get; set; }
    }
}
