// Stand-in for CommunityToolkit.Maui (not served here): only the members the app calls.
// The behaviour hands its colour to StatusBar while it is attached to a page.
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>
/// Gives the page's status bar a colour and a style.
/// </summary>
public class StatusBarBehavior : Behavior<Page>
{
    public static readonly BindableProperty StatusBarColorProperty =
        BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => StatusBar.SetColor((Color)newValue));

    public Color StatusBarColor
    {
        get => (Color)GetValue(StatusBarColorProperty);
        set => SetValue(StatusBarColorProperty, value);
    }

    public StatusBarStyle StatusBarStyle { get; set; }

    protected override void OnAttachedTo(Page bindable)
    {
        base.OnAttachedTo(bindable);
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnPageBindingContextChanged;
    }

    protected override void OnDetachingFrom(Page bindable)
    {
        bindable.BindingContextChanged -= OnPageBindingContextChanged;
        BindingContext = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnPageBindingContextChanged(object sender, System.EventArgs e)
    {
        BindingContext = ((Page)sender).BindingContext;
    }
}
