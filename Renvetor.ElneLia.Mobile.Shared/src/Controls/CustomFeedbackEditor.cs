/*
 * An Editor for feedback text that attaches a tap-to-close behaviour and never measures shorter
 * than a bindable minimum height.
 */
using Maui.FixesAndWorkarounds;
using System;

namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class CustomFeedbackEditor : Editor
{
    /// <summary>
    /// Default -1 leaves measurement unchanged, since any real height beats it; each change
    /// re-measures the editor so the new minimum takes effect.
    /// </summary>
    public static readonly BindableProperty AutoSizeMinimumHeightProperty = BindableProperty.Create(
        nameof(AutoSizeMinimumHeight),
        typeof(double),
        typeof(Editor),
        -1.0,
        propertyChanged: (bindable, oldValue, newValue) => ((CustomFeedbackEditor)bindable)?.InvalidateMeasure(),
        defaultBindingMode: BindingMode.OneWay);


    public double AutoSizeMinimumHeight
    {
        get => (double)GetValue(AutoSizeMinimumHeightProperty);
        set => SetValue(AutoSizeMinimumHeightProperty, value);
    }

    public CustomFeedbackEditor()
	{
        var tapToCloseBehavior = new TapToCloseBehavior();
        Behaviors.Add(tapToCloseBehavior);
    }

    /// <summary>
    /// Only the height is clamped: with a base request of 300×40 and a minimum of 120, the result
    /// is 300×120, while a base height of 150 stays 150.
    /// </summary>
    protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
    {
        var baseRequest = base.OnMeasure(widthConstraint, heightConstraint);
        var height = baseRequest.Request.Height;

        height = Math.Max(height, AutoSizeMinimumHeight);

        return new SizeRequest(new Size(baseRequest.Request.Width, height));
    }

}
