// Phone stand-in host: other apps on the phone (launcher, browser, email, dialer, maps); each prints what it would open.
using Microsoft.Maui.ApplicationModel.Communication;

namespace PowerSnap.Host
{
    public class PhoneLauncher : ILauncher, IBrowser, IEmail, IPhoneDialer, IMap
    {
        public bool IsComposeSupported => true;

        public bool IsSupported => true;

        public Task<bool> CanOpenAsync(Uri uri)
        {
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(Uri uri)
        {
            return Opened($"launcher: open {uri}");
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            return Opened($"launcher: open file {request.File?.FullPath} ({request.Title})");
        }

        public Task<bool> TryOpenAsync(Uri uri)
        {
            return OpenAsync(uri);
        }

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            return Opened($"browser: open {uri}");
        }

        public Task ComposeAsync(EmailMessage message)
        {
            return Opened($"email: to {string.Join(", ", message?.To ?? new List<string>())}; subject {message?.Subject}; {message?.Attachments?.Count ?? 0} attachment(s)\n{message?.Body}");
        }

        public void Open(string number)
        {
            Phone.Print($"dialer: call {number}");
        }

        public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            return Opened($"map: {latitude}, {longitude} {options?.Name}");
        }

        public Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            return Opened($"map: {placemark?.Thoroughfare}, {placemark?.Locality}, {placemark?.AdminArea} {placemark?.PostalCode} {options?.Name}");
        }

        public Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            OpenAsync(latitude, longitude, options);
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            OpenAsync(placemark, options);
            return Task.FromResult(true);
        }

        private static Task<bool> Opened(string text)
        {
            Phone.Print(text);
            return Task.FromResult(true);
        }
    }
}
