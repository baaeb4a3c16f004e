using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// A selected item's text takes the company colour (resource "backgroundColor"), the others the default text colour.
/// </summary>
public class TextColorChangedOnSelectionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var key = value is true ? "backgroundColor" : "TextDefaultColor";
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var color) ? color : null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
