namespace Renvetor.ElneLia.Mobile.Shared.Behaviors;

/// <summary>
/// Shows what is typed into a mobile number entry as "(123) 456-7890", keeping at most ten digits.
/// </summary>
public class TelephoneNumberFormatter : Behavior<Entry>
{
    protected override void OnAttachedTo(Entry bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.TextChanged += OnTextChanged;
    }

    protected override void OnDetachingFrom(Entry bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    private static void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        var formatted = Format(e.NewTextValue, e.OldTextValue);
        if (formatted != e.NewTextValue)
        {
            ((Entry)sender).Text = formatted;
        }
    }

    private static string Format(string text, string oldText)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        var digits = new string(text.Where(char.IsDigit).Take(10).ToArray());
        // While the user deletes the punctuation after a group, the text is left as typed.
        if (oldText != null && text.Length < oldText.Length && digits == new string(oldText.Where(char.IsDigit).ToArray()))
        {
            return text;
        }
        if (digits.Length < 4)
        {
            return digits;
        }
        if (digits.Length < 7)
        {
            return $"({digits.Substring(0, 3)}) {digits.Substring(3)}";
        }
        return $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}";
    }
}
