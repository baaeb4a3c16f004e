/*
 * Reports whether a bound value has any text: Convert gives false for null or an empty string
 * form, true otherwise, and works one way only.
 */
using System.Globalization;

namespace Renvetor.ElneLia.Mobile.Shared.Converters;

public class StringToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only null and empty count as false, so " " and 0 both give true because their string
        // forms are not empty.
        if (value == null || string.IsNullOrEmpty(value.ToString()))
            return false;
        else
            return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
