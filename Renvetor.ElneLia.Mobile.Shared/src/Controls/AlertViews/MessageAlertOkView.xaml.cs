/*
 * Shows a modal popup with a title, optional subtitle, message and one OK button, forwarding the
 * button's click to whatever handler callers assign to OkButtonEventHandler.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;

using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageAlertOkView : PopupPage
{
    public EventHandler OkButtonEventHandler { get; set; }

    double _width = 0;

    public MessageAlertOkView(string titleText, string subTitleText, string messageText, string okButtonText, bool isAnimationEnabled = true)
    {
        try
        {
            IsAnimationEnabled = isAnimationEnabled;
            InitializeComponent();

            BackgroundColor = Color.FromArgb("#80000000");
        }
        catch (XamlParseException xamlEx)
        {
            // Only a missing StaticResource parse error is swallowed, so the labels still get
            // their texts; any other XAML error propagates.
            if (!xamlEx.Message.Contains("StaticResource not found for key"))
                throw;
        }

        TitleLabel.Text = titleText;
        MessageLabel.Text = messageText;
        OkButton.Text = okButtonText;
        SubTitleLabel.Text = !string.IsNullOrEmpty(subTitleText) ? subTitleText : string.Empty;
        // A null or empty subtitle hides the label.
        SubTitleLabel.IsVisible = !string.IsNullOrEmpty(subTitleText);
        OkButton.Clicked += OkButton_Clicked;
    }

    void OkButton_Clicked(object? sender, EventArgs e)
    {
        OkButtonEventHandler?.Invoke(this, e);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // The first call only records the width; later calls with an unchanged width do nothing,
        // so base layout runs only on a width change.
        if (this._width == 0)
        {
            this._width = width;
        }
        else if (this._width != width)
        {
            this._width = width;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                var percentage = 0.25;
                // Each side margin is a quarter of the display width in device-independent units,
                // e.g. 2048 px at density 2 gives 256.
                var newWidth = (int)((DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density) * percentage);
                parentPopupStack.Margin = new Thickness(newWidth, 0, newWidth, 0);
            }
            base.OnSizeAllocated(width, height);
        }
    }
}
