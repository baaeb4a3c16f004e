using System.Globalization;

namespace PowerSnap.Converters;

// For the Elements(Labels object) to adjust the size of space if element Text is null or empty, else Elements(Labels) size should be equal to its largest size in the grid.
public  class EmptyTextConverter : IValueConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        string text = value as string;

        if (string.IsNullOrEmpty(text))
        {
            text = " ";
        }

        return text;
    }
}
