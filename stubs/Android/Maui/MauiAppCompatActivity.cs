// Stand-in for the phone: MAUI's Android activity. OnCreate creates the application's window and tells it that it was
// created, as MAUI does on Android; the window has no native view.
using Android.OS;
using AndroidX.AppCompat.App;

namespace Microsoft.Maui
{
    public class MauiAppCompatActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var platformApplication = IPlatformApplication.Current;
            var activationState = new ActivationState(new MauiContext(platformApplication.Services));
            var window = platformApplication.Application.CreateWindow(activationState);
            window.Created();
        }
    }
}
