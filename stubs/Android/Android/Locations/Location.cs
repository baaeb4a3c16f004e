// Stand-in for the phone: a location fix. The app names the type (LocationPermission.cs) but reads none of it.
namespace Android.Locations
{
    public class Location
    {
    }
}
