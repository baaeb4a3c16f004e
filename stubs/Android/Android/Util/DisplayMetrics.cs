// Stand-in for the phone: display metrics. A new DisplayMetrics is empty, as on Android; the resources carry the
// stand-in phone's own (420 dpi).
namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public DisplayMetricsDensity DensityDpi { get; set; }

        internal static DisplayMetrics StandInPhone()
        {
            return new DisplayMetrics { Density = 2.625f, ScaledDensity = 2.625f, DensityDpi = (DisplayMetricsDensity)420 };
        }
    }

    public enum DisplayMetricsDensity
    {
    }
}
