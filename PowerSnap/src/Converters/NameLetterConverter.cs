/*
 * Turns a name into up to two uppercase initials, taken from its first two space-separated words,
 * and returns null for blank input or on any failure.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace PowerSnap.Converters;

// To Convert name into Letter
public class NameLetterConverter : IValueConverter
{
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
            if (value == null || string.IsNullOrWhiteSpace(value as string))
                return null;

            var name = value.ToString();
            // Runs of two or more spaces collapse to one, so a double gap does not give an empty
            // second word. A regex that runs past 100 ms throws and ends in the catch.
            name = Regex.Replace(name, " {2,}", " ", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            var arrayOfWords = name.Split(' ');
            char firstletter = '\0';
            char secondletter = '\0';

            if (!string.IsNullOrWhiteSpace(arrayOfWords[0]))
                firstletter = arrayOfWords[0][0];

            if (arrayOfWords.Length > 1 && !string.IsNullOrWhiteSpace(arrayOfWords[1]))
                secondletter = arrayOfWords[1][0];

            // For example, "mary  ann lee" becomes "mary ann lee", splits into three words and
            // gives "MA".
            value = firstletter.ToString().ToUpper() + secondletter.ToString().ToUpper();

            return value.ToString();
        }
        catch
        {
            return null;
        }
    }
}
