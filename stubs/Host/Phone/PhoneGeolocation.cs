// Phone stand-in host: the phone's GPS. It reports the position set for the phone, as an emulator's location setting
// does: POWERSNAP_PHONE_LOCATION ("latitude,longitude"), else downtown Chicago.
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;

namespace PowerSnap.Host
{
    public class PhoneGeolocation : IGeolocation
    {
        public bool IsListeningForeground => false;

        public bool IsEnabled => true;

        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;

        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;

        public Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Position());
        }

        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            return Task.FromResult(Position());
        }

        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
        {
            return Task.FromResult(false);
        }

        public void StopListeningForeground()
        {
        }

        private static Location Position()
        {
            var setting = Environment.GetEnvironmentVariable("POWERSNAP_PHONE_LOCATION") ?? "41.8781,-87.6298";
            var parts = setting.Split(',');
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture))
            {
                Timestamp = DateTimeOffset.UtcNow
            };
        }
    }
}
