using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// Shows a file's order status (Open, Pending, Closed, ...) as the upper-case word on the file card.
/// </summary>
public class FileStatusConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var status = value as string;
        return string.IsNullOrWhiteSpace(status) ? string.Empty : status.Trim().ToUpper(CultureInfo.CurrentCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
