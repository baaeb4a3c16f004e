/*
 * Picks a text color from a boolean. False gives one fixed color, and true gives the accent color
 * taken from the app's ColorScheme resource.
 */
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace PowerSnap.Converters;

class ColorChangeOnCompanySelectionConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        object colorScheme = Application.Current.Resources["ColorScheme"];
        // ColorScheme may hold a Color, which is used as is, or a scheme name string, which the
        // switch below turns into a color.
        Color colorStyle = colorScheme as Color; // For Retail color is solid

        switch (colorScheme as string) // For Corporate, color is defined as string
        {
            case "Blue":
                colorStyle = (Color) Application.Current.Resources["BlueContentColor"];
                break;
            case "Green":
                colorStyle = Color.FromArgb("003300");
                break;
            case "Black":
                colorStyle = Color.FromArgb("000000");
                break;
        }

        // The cast throws if value is null or is not a bool.
        if (!(bool)value! ) return Color.FromArgb("252D3C");
        else
            return colorStyle;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value!;
    }
}
