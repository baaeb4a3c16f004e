using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// A selected item's text is set in NunitoBold, the others in NunitoRegular.
/// </summary>
public class FontFamilyOnSelectionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var key = value is true ? "NunitoBold" : "NunitoRegular";
        if (Application.Current == null || !Application.Current.Resources.TryGetValue(key, out var fontFamily))
            return null;

        return fontFamily is OnPlatform<string> onPlatform ? (string)onPlatform : fontFamily as string;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
