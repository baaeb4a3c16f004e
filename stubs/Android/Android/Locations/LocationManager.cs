// Stand-in for the phone: the location service. The stand-in phone has its GPS on.
namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";

        public bool IsProviderEnabled(string provider)
        {
            return provider == GpsProvider;
        }
    }
}
