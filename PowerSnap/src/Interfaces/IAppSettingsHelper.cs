namespace PowerSnap.Interfaces
{
    /// <summary>
    /// Opens the device's settings screens (Platforms/AppSettingsInterface).
    /// </summary>
    public interface IAppSettingsHelper
    {
        void OpenLocationSettings();

        void OpenAccessibilitySettings();
    }
}
