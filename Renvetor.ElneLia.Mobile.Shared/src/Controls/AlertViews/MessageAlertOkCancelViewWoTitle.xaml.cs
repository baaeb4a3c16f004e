/*
 * Shows a message in a popup with Cancel and OK buttons and hands each click to a handler the
 * caller assigns, with the popup as sender. On tablets, the popup is narrowed with side margins
 * whenever its allocated width changes.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MessageAlertOkCancelViewWoTitle : PopupPage
{
    public EventHandler OkButtonEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }

    double _width = 0;

    public MessageAlertOkCancelViewWoTitle(string messageText, string cancelButtonText, string okButtonText)
    {
        try
        {
            InitializeComponent();
            BackgroundColor = Color.FromArgb("#80000000");
        }
        catch (XamlParseException wex)
        {
            // Only XAML errors about a missing StaticResource are ignored, and then the background
            // colour is not set; any other parse error is rethrown.
            if (!wex.Message.Contains("StaticResource not found for key"))
                throw;
        }
        MessageLabel.Text = messageText;
        CancelButton.Text = cancelButtonText;
        OkButton.Text = okButtonText;

        CancelButton.Clicked += CancelButton_Clicked;
        OkButton.Clicked += OkButton_Clicked;

    }
    void CancelButton_Clicked(object sender, EventArgs e)
    {
        // Nothing happens if no handler is assigned.
        CancelButtonEventHandler?.Invoke(this, e);
    }
    void OkButton_Clicked(object sender, EventArgs e)
    {
        OkButtonEventHandler?.Invoke(this, e);
    }
    protected override void OnSizeAllocated(double width, double height)
    {
        // The first call only records the width. The base method runs only when the width differs
        // from the last recorded value.
        if (_width == 0)
        {
            _width = width;
        }
        if (_width != width)
        {
            _width = width;
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                // Pixels divided by density give device-independent units. For example, 1600 px at
                // density 2 is 800 units, so each margin is 200.
                int centerFromPadding = (int)((DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density) * 0.25);

                parentPopupStack.Margin = new Thickness(centerFromPadding, 0, centerFromPadding, 0);
            }
            base.OnSizeAllocated(width, height);
        }
    }

}
