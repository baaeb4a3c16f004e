using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// Frame that casts the card shadow; a selected card is drawn in the company colour.
/// </summary>
public class ShadowFrame : Frame
{
    /// <summary>
    /// BindableProperty for the selected state.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ShadowFrame), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ShadowFrame)bindable).UpdateBorder());

    /// <summary>
    /// Gets or sets whether the card is selected.
    /// </summary>
    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    private void UpdateBorder()
    {
        if (IsSelected)
            SetDynamicResource(BorderColorProperty, "backgroundColor");
        else
            BorderColor = Colors.Transparent;
    }
}
