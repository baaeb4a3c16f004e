using Android.App;
using Microsoft.Maui.Devices;

using Plugin.StoreReview;

namespace PowerSnap.Platforms
{
    public static class DisplayHeights
    {
        /// <summary>
        /// Gets or sets the activity.
        /// </summary>
        /// <value>
        /// The activity.
        /// </value>
        public static Activity Activity { get; set; }

        /// <summary>
        /// Gets the height of the navigation bar.
        /// </summary>
        /// <returns></returns>
        public static float GetTabBarHeight()
        {
            try
            {
                int resourceId = Activity.Resources.GetIdentifier("design_bottom_navigation_height",
                                          "dimen", Activity.PackageName);
                int leftPadding = 0;
                if (resourceId > 0)
                {
                    leftPadding = (int)(Activity.Resources.GetDimensionPixelSize(resourceId) / DeviceDisplay.MainDisplayInfo.Density);
                }

                return leftPadding;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the width of the navigation bar.
        /// </summary>
        /// <returns></returns>
        public static float GetTabBarWidth()
        {
            try
            {
                int resourceId = Activity.Resources.GetIdentifier("design_bottom_navigation_item_max_width",
                                          "dimen", Activity.PackageName);
                int leftPadding = 0;
                if (resourceId > 0)
                {
                    leftPadding = (int)(Activity.Resources.GetDimensionPixelSize(resourceId) / DeviceDisplay.MainDisplayInfo.Density);
                }

                return leftPadding;
            }
            catch
            {
                return 0;
            }
        }
    }
}
