// Phone stand-in host: the installed app's package info (name from the app's assembly, version 1.0 build 1).
using Microsoft.Maui.ApplicationModel;

namespace PowerSnap.Host
{
    public class PhoneAppInfo : IAppInfo
    {
        public string PackageName => Name.ToLowerInvariant();

        public string Name => Application.Current?.GetType().Assembly.GetName().Name ?? "app";

        public string VersionString => "1.0";

        public Version Version => new Version(1, 0);

        public string BuildString => "1";

        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        public void ShowSettingsUI()
        {
            Phone.Print("settings: the app's settings screen opens");
        }
    }
}
