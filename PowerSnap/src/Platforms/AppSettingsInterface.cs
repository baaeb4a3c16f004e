using Android.App;
using Android.Content;
using Android.Net;
using PowerSnap.Interfaces;

namespace PowerSnap.Platforms
{
    public class AppSettingsInterface : IAppSettingsHelper
    {
        public static void OpenAppSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            String appPackageName = "renvetor.elletec.calculator.mobile";
            intent.SetData(Android.Net.Uri.FromParts("package", appPackageName, null));
            Android.App.Application.Context.StartActivity(intent);
        }

        public void OpenLocationSettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }

        public void OpenAccessibilitySettings()
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionAccessibilitySettings);
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}
