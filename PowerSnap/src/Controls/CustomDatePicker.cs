using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// Date picker that hands the chosen date (short date text) to a command.
/// </summary>
public class CustomDatePicker : DatePicker
{
    /// <summary>
    /// BindableProperty for the command run when a date is selected.
    /// </summary>
    public static readonly BindableProperty DateSelectedCommandProperty =
        BindableProperty.Create(nameof(DateSelectedCommand), typeof(ICommand), typeof(CustomDatePicker));

    /// <summary>
    /// Gets or sets the command run with the selected date.
    /// </summary>
    public ICommand DateSelectedCommand
    {
        get => (ICommand)GetValue(DateSelectedCommandProperty);
        set => SetValue(DateSelectedCommandProperty, value);
    }
}
