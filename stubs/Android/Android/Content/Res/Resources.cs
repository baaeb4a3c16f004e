// Stand-in for the phone: the resources the app looks up, with the stand-in phone's display metrics.
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        // Dimensions (in dp) of the Material bottom navigation that the app reads by name; ids start at 0x7f070000 as
        // Android's do.
        private static readonly (string Name, int Dp)[] Dimens =
        {
            ("design_bottom_navigation_height", 56),
            ("design_bottom_navigation_item_max_width", 168)
        };

        private const int FirstDimenId = 0x7f070000;

        public Resources(Configuration configuration)
        {
            Configuration = configuration;
        }

        public Configuration Configuration { get; }

        public DisplayMetrics DisplayMetrics { get; } = DisplayMetrics.StandInPhone();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var index = Array.FindIndex(Dimens, dimen => dimen.Name == name);
            return defType == "dimen" && index >= 0 ? FirstDimenId + index : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            var index = id - FirstDimenId;
            if (index < 0 || index >= Dimens.Length)
                throw new ArgumentException("Resource ID #0x" + id.ToString("x") + " not found");
            return (int)(Dimens[index].Dp * DisplayMetrics.Density + 0.5f);
        }
    }
}
