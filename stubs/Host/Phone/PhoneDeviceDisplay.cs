// Phone stand-in host: the phone's screen (1080 x 2400 pixels, 420 dpi as the Android stand-in has it, portrait).
namespace PowerSnap.Host
{
    public class PhoneDeviceDisplay : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }

        public DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
