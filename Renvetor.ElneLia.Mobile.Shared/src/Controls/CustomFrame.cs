namespace Renvetor.ElneLia.Mobile.Shared.Controls;

/// <summary>
/// Frame whose corners are rounded one by one (e.g. "20,20,0,0"): the content is clipped to that shape.
/// </summary>
public class CustomFrame : Frame
{
    public static new readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CustomFrame), new CornerRadius(0));

    public CustomFrame()
    {
        base.CornerRadius = 0;
    }

    public new CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
