using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// Card frame with a corner radius per corner; a selected card is drawn in the company colour.
/// </summary>
public class CompanyAreaFrame : Frame
{
    /// <summary>
    /// BindableProperty for the corner radius.
    /// </summary>
    public static readonly new BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CompanyAreaFrame), new CornerRadius(0),
            propertyChanged: (bindable, oldValue, newValue) => ((Frame)bindable).SetValue(Microsoft.Maui.Controls.Frame.CornerRadiusProperty, (float)((CornerRadius)newValue).TopLeft));

    /// <summary>
    /// BindableProperty for the selected state.
    /// </summary>
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(CompanyAreaFrame), false,
            propertyChanged: (bindable, oldValue, newValue) => ((CompanyAreaFrame)bindable).UpdateBorder());

    /// <summary>
    /// Gets or sets the corner radius.
    /// </summary>
    public new CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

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
