using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// Changes a text's case: parameter "U" gives upper case, "L" lower case, anything else leaves it.
/// </summary>
public class StringCaseConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var text = value as string;
        if (string.IsNullOrEmpty(text))
            return text;

        switch (parameter as string)
        {
            case "U":
                return text.ToUpper(CultureInfo.CurrentCulture);
            case "L":
                return text.ToLower(CultureInfo.CurrentCulture);
            default:
                return text;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
