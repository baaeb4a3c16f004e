// Stand-in for the phone: an Android URI (scheme:scheme-specific-part#fragment).
namespace Android.Net
{
    public sealed class Uri
    {
        private readonly string _uriString;

        private Uri(string uriString)
        {
            _uriString = uriString;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromParts(string scheme, string ssp, string fragment)
        {
            return new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : string.Empty));
        }

        public override bool Equals(object obj)
        {
            return obj is Uri other && other._uriString == _uriString;
        }

        public override int GetHashCode()
        {
            return _uriString.GetHashCode();
        }

        public override string ToString()
        {
            return _uriString;
        }
    }
}
