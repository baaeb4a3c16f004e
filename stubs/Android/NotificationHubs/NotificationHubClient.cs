// Stand-in for the Azure notification hub client: it contacts no hub; each registration it is given gets a new
// registration id.
namespace Microsoft.Azure.NotificationHubs
{
    public class NotificationHubClient
    {
        private NotificationHubClient()
        {
        }

        public static NotificationHubClient CreateClientFromConnectionString(string connectionString, string notificationHubPath)
        {
            return new NotificationHubClient();
        }

        public Task<T> CreateRegistrationAsync<T>(T registration)
            where T : RegistrationDescription
        {
            registration.RegistrationId = Guid.NewGuid().ToString("N");
            return Task.FromResult(registration);
        }

        public Task<T> CreateOrUpdateRegistrationAsync<T>(T registration)
            where T : RegistrationDescription
        {
            registration.RegistrationId ??= Guid.NewGuid().ToString("N");
            return Task.FromResult(registration);
        }
    }
}
