// Stand-in for the phone: AndroidX's AppCompat activity.
using Android.App;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}
