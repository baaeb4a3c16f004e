using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// A badge is red while it counts something and transparent at zero.
/// </summary>
public class BadgeBackgroundColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        int.TryParse(value?.ToString(), out var count);
        return count > 0 ? Colors.Red : Colors.Transparent;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
