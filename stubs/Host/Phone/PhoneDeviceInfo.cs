// Phone stand-in host: the device as MAUI Essentials reports it, an Android phone.
namespace PowerSnap.Host
{
    public class PhoneDeviceInfo : IDeviceInfo
    {
        public string Model => "Pixel 7";

        public string Manufacturer => "Google";

        public string Name => "Pixel 7";

        public string VersionString => "14";

        public Version Version => new Version(14, 0);

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Physical;
    }
}
