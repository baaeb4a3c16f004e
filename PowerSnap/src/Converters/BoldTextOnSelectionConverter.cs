using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// A selected item's text is bold.
/// </summary>
public class BoldTextOnSelectionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is true ? FontAttributes.Bold : FontAttributes.None;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
