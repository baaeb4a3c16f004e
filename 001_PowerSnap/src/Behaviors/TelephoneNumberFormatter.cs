using System.Text;
using Microsoft.Maui.Controls;

namespace PowerSnap.Behaviors;

/// <summary>
/// Formats what is typed into an entry as a US phone number, "(123) 456-7890", keeping at most ten digits.
/// </summary>
public class TelephoneNumberFormatter : Behavior<Entry>
{
    protected override void OnAttachedTo(Entry entry)
    {
        base.OnAttachedTo(entry);
        entry.TextChanged += OnEntryTextChanged;
    }

    protected override void OnDetachingFrom(Entry entry)
    {
        entry.TextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(entry);
    }

    private static void OnEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        var entry = (Entry)sender;
        var formatted = Format(e.NewTextValue);
        if (formatted != e.NewTextValue)
            entry.Text = formatted;
    }

    private static string Format(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        var digits = new string(text.Where(char.IsDigit).Take(10).ToArray());
        if (digits.Length == 0)
            return string.Empty;

        // While the user deletes the closing bracket of the area code, leave the digits alone.
        if (digits.Length <= 3)
            return text.StartsWith("(") && digits.Length == 3 && text.EndsWith(")") ? text : digits;

        var builder = new StringBuilder();
        builder.Append('(').Append(digits, 0, 3).Append(") ");
        builder.Append(digits, 3, Math.Min(3, digits.Length - 3));
        if (digits.Length > 6)
            builder.Append('-').Append(digits, 6, digits.Length - 6);

        return builder.ToString();
    }
}
