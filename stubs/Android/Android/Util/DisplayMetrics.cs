// Stand-in for the phone: display metrics. A new DisplayMetrics is empty, as on Android; the resources carry the
// stand-in phone's own (1080 x 2400 pixels at 420 dpi).
namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public float Xdpi { get; set; }

        internal static DisplayMetrics StandInPhone()
        {
            return new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2400, Density = 2.625f, ScaledDensity = 2.625f, Xdpi = 420f };
        }
    }
}
