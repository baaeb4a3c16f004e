using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// Underlines a text that is there (a link), and leaves an empty one plain.
/// </summary>
public class StringToTextDecoratorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return string.IsNullOrWhiteSpace(value as string) ? TextDecorations.None : TextDecorations.Underline;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
