// Stand-in for the phone: Google Play services result codes.
namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }
}
