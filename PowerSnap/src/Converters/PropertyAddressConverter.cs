/*
 * Puts a comma in front of an address part when both the value and the Span passed as parameter
 * have text, so the joined spans read as a list.
 */
using System.Globalization;

namespace PowerSnap.Converters;

public class PropertyAddressConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var label = parameter as Span;
        var textAppended = (string)value!;
        // For example, span text "A" and value "B" give ",B"; if either is blank, the value comes
        // back unchanged.
        if (string.IsNullOrWhiteSpace(label!.Text) || string.IsNullOrWhiteSpace(textAppended))
        {
            return value!;
        }

        return "," + value;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return null;
    }
}
