using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// Gives the Font Awesome glyph for a file's order status: open files a circle, closed ones a check, cancelled ones a cross.
/// </summary>
public class StringtoIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        switch (value as string)
        {
            case "Closed":
            case "Completed":
                return "\uf058";
            case "Cancelled":
            case "Expired":
            case "Declined":
                return "\uf057";
            default:
                return "\uf111";
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
