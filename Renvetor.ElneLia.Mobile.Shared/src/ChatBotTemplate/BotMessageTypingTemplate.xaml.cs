/*
 * Shows a bot typing indicator that slides up into place when the two-way IsShow property turns
 * true, and slides down 50 units and then hides when it turns false.
 */
using System;
using System.Threading.Tasks;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;

public partial class BotMessageTypingTemplate : TemplatedView
{
    public static readonly BindableProperty IsShowProperty =
        BindableProperty.Create(
            nameof(IsShow), typeof(bool), typeof(BotMessageTypingTemplate), true, BindingMode.TwoWay, null, IsShowChanged);

    public bool IsShow
    {
        get => (bool)GetValue(IsShowProperty);
        set => SetValue(IsShowProperty, value);
    }

    public BotMessageTypingTemplate()
    {
        InitializeComponent();
    }

    static async void IsShowChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable == null || newValue is null) return;

        var control = (BotMessageTypingTemplate)bindable;

        // Reads IsShow rather than newValue, since both hold the new state inside this callback.
        if (!control.IsShow) await control.Close();
        else await control.Open();
    }

    public async Task Close()
    {
        await this.TranslateTo(0, 50, 25);
        // Also resets IsShow so that a direct call to Close leaves the bound value in step.
        IsShow = this.IsVisible = false;
    }

    public async Task Open()
    {
        // The view is made visible before the animation so the slide-in can be seen.
        this.IsVisible = true;
        await this.TranslateTo(0, 0, 250);
    }
}
