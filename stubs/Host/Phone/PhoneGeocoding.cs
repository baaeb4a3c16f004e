// Phone stand-in host: the phone's geocoder. It names the nearest of a few places it knows, with its state, as the
// platform geocoder names the place at a position; it finds no position for an address.
using Microsoft.Maui.Devices.Sensors;

namespace PowerSnap.Host
{
    public class PhoneGeocoding : IGeocoding
    {
        private static readonly (string Locality, string AdminArea, double Latitude, double Longitude)[] _places =
        {
            ("Chicago", "Illinois", 41.8781, -87.6298),
            ("Milwaukee", "Wisconsin", 43.0389, -87.9065),
            ("Denver", "Colorado", 39.7392, -104.9903),
            ("Salt Lake City", "Utah", 40.7608, -111.8910),
            ("Tampa", "Florida", 27.9506, -82.4572),
            ("New York", "New York", 40.7128, -74.0060),
            ("Los Angeles", "California", 34.0522, -118.2437),
            ("Dallas", "Texas", 32.7767, -96.7970)
        };

        public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var here = new Location(latitude, longitude);
            var place = _places.OrderBy(p => here.CalculateDistance(p.Latitude, p.Longitude, DistanceUnits.Kilometers)).First();
            var placemark = new Placemark
            {
                Location = here,
                Locality = place.Locality,
                AdminArea = place.AdminArea,
                CountryCode = "US",
                CountryName = "United States"
            };
            return Task.FromResult<IEnumerable<Placemark>>(new[] { placemark });
        }

        public Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            return Task.FromResult(Enumerable.Empty<Location>());
        }
    }
}
