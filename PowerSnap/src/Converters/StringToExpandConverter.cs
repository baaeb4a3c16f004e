using System.Globalization;

namespace PowerSnap.Converters;

/// <summary>
/// Gives the expand/collapse indicator for a section whose expanded state comes as text ("true"/"false").
/// </summary>
public class StringToExpandConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool.TryParse(value?.ToString(), out var isExpanded);
        return isExpanded ? "CollapseMinusIcon.png" : "ExpandedPlusIcon.png";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}
