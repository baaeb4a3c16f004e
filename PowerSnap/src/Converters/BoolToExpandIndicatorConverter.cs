/*
 * Maps a boolean to an icon file name: false gives the plus icon, true gives the minus icon, and a
 * Label parameter whose text is "N" gives no icon.
 */
using System.Globalization;

namespace PowerSnap.Converters;

public class BoolToExpandIndicatorConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if ((parameter as Label)?.Text == "N") return string.Empty;

        return !(bool)value ? "ExpandedPlusIcon.png" : "CollapseMinusIcon.png";
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value!;
    }
}
