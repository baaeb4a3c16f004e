using Android.Content;
using Android.Locations;
using Location = Android.Locations.Location;

namespace PowerSnap.Platforms
{
    public class LocationPermission
    {
        /// <summary>
        /// Determines whether global positioning system is available.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is GPS available]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsGpsAvailable()
        {
            var manager = (LocationManager?)Android.App.Application.Context.GetSystemService(Context.LocationService);
            return manager.IsProviderEnabled(LocationManager.GpsProvider);
        }        
    }
}
