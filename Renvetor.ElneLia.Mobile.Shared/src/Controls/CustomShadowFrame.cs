/*
 * A Frame with a bindable float Elevation, default 4, and a bindable ICommand named "Command",
 * one-way by default.
 */
using System.Windows.Input;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class CustomShadowFrame : Frame
{
    /// <summary>
    /// The property is private, so outside code reaches the value only through the Elevation
    /// wrapper.
    /// </summary>
    private static readonly BindableProperty ElevationProperty =
        BindableProperty.Create(nameof(Elevation), typeof(float), typeof(CustomShadowFrame), 4f, BindingMode.OneWay);

    public float Elevation
    {
        get => (float)GetValue(ElevationProperty);
        set => SetValue(ElevationProperty, value);
    }

    public CustomShadowFrame()
    {
    }

    /// <summary>
    /// Registered only by name, with no wrapper property here.
    /// </summary>
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(Frame),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay);
}
