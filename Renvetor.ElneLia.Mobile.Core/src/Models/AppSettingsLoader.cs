using System.Text.Json;

namespace Renvetor.ElneLia.Mobile.Core.Models
{
    /// <summary>
    /// Reads the app's settings file (configuration/appSettings/add) into <see cref="AppSettings"/>.
    /// If the environment variable POWERSNAP_SERVER is set (e.g. http://127.0.0.1:43123), it replaces
    /// the server origin http://127.0.0.1:5080 in every value.
    /// </summary>
    public static class AppSettingsLoader
    {
        public const string ServerVariable = "POWERSNAP_SERVER";
        public const string DefaultOrigin = "http://127.0.0.1:5080";

        public static AppSettings Load(Stream json)
        {
            var settings = JsonSerializer.Deserialize<Root>(json).configuration.appSettings.add;
            string server = Environment.GetEnvironmentVariable(ServerVariable);
            if (!string.IsNullOrEmpty(server))
            {
                foreach (var setting in settings.Where(s => s._value != null))
                {
                    setting._value = setting._value.Replace(DefaultOrigin, server.TrimEnd('/'));
                }
            }
            return new AppSettings(settings);
        }
    }
}
