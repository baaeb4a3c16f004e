// Stand-in for the phone: asks for a permission; the stand-in phone prints the request.
using Android.App;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Console.WriteLine($"[phone] requestPermissions {string.Join(", ", permissions)}");
        }
    }
}
