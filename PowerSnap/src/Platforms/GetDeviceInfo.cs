using Android.Content;

namespace PowerSnap.Platforms
{
    public class GetDeviceInfo
    {
        public Task<string> GetDeviceID()
        {
            Context context = Android.App.Application.Context;
            string deviceId = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            return Task.FromResult(deviceId);
        }
    }
}
