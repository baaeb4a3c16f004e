/*
 * Carries a device type string and a device density string; User.DeviceInfo holds one.
 */
namespace Renvetor.ElneLia.Mobile.Models
{
    public class DeviceInformation
    {
        public string DeviceType { get; set; }
        public string DeviceDensity { get; set; }
    }
}
