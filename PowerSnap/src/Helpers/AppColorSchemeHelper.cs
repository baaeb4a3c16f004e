/*
 * Holds the fixed check-mark colors and switches the app-wide background resources to match a
 * named color scheme, so anything that reads those resource keys picks up the new color.
 */
namespace PowerSnap.Helpers;

public static class AppColorSchemeHelper
{
    public static Color CheckMarkUnSelectedColor { get { return Color.FromArgb("#FFFFFF"); } }

    public static Color CheckMarkSelectedColor { get { return Color.FromArgb("#5FAF24"); } }

    public static void SetColorScheme(string colorSchemeName)
    {
        Application.Current.Resources["ColorScheme"] = colorSchemeName;
        // Only Blue, Green and Black set a background. Any other name is still stored under
        // ColorScheme, but the earlier background resources stay as they were.
        switch (colorSchemeName)
        {
            case "Blue":
                Application.Current.Resources["backgroundColor"] = Color.FromArgb("#005595");
                Application.Current.Resources["backgroundColorString"] = "#005595";
                break;
            case "Green":
                Application.Current.Resources["backgroundColor"] = Color.FromArgb("#003300");
                Application.Current.Resources["backgroundColorString"] = "#003300";
                break;
            case "Black":
                Application.Current.Resources["backgroundColor"] = Color.FromArgb("#000000");
                Application.Current.Resources["backgroundColorString"] = "#000000";
                break;
        }
    }
}
