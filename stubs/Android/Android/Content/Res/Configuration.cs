// Stand-in for the phone: the display configuration.
namespace Android.Content.Res
{
    public class Configuration
    {
        public float FontScale { get; set; } = 1f;

        public int DensityDpi { get; set; } = 420;

        public void SetToDefaults()
        {
            FontScale = 1f;
            DensityDpi = 0;
        }
    }
}
