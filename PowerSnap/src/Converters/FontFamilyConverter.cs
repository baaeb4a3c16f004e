/*
 * Turns a boolean into font attributes: true gives regular weight and false gives bold, and
 * ConvertBack passes the value through.
 */
using System.Globalization;

namespace PowerSnap.Converters;

public class FontFamilyConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var fontFamily = (bool)value! ? FontAttributes.None : FontAttributes.Bold;


        return fontFamily;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value!;
    }
}
