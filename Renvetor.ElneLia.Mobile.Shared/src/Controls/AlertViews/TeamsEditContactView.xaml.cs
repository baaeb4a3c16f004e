/*
 * Shows a darkened modal popup for editing a contact's name, email and mobile, with
 * caller-supplied title, button texts and read-only flags for email and mobile. Cancel clicks are
 * passed on to whoever set CancelButtonEventHandler, and width changes resize the popup's side
 * margins on tablets.
 */
using System;
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.AlertViews;

public partial class TeamsEditContactView : PopupPage
{
    public EventHandler CancelButtonEventHandler { get; set; }

    public TeamsEditContactView(string titleText, bool emailReadOnly, bool mobileReadOnly, string cancelButtonText, string okButtonText)
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        TitleLabel.Text = titleText;

        EntryEmailTextFld.IsReadOnly = emailReadOnly;
        EntryMobileTextFld.IsReadOnly = mobileReadOnly;
        CancelButton.Text = cancelButtonText;
        OkButton.Text = okButtonText;
        // Computed once, here: OK is enabled only when the name, email and mobile entries all hold
        // text.
        OkButton.IsEnabled = !(string.IsNullOrEmpty(EntryNameTextFld.Text) || string.IsNullOrEmpty(EntryEmailTextFld.Text) || string.IsNullOrEmpty(EntryMobileTextFld.Text));
        OkButton.TextColor = (OkButton.IsEnabled ? (Color)Application.Current.Resources["backgroundColor"] : Colors.Gray);
        CancelButton.Clicked += CancelButton_Clicked;
 
    }
    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        // The page is passed as sender; with no handler set, the click does nothing.
        CancelButtonEventHandler?.Invoke(this, e);
    }

    double _width = 0;
    protected override void OnSizeAllocated(double width, double height)
    {
        // The first allocation only records the width; later calls act only when the width has
        // changed.
        if (_width == 0)
        {
            _width = width;
        }
        else
        {
            if (_width == width)
                return;
            _width = width;
            //handle rotation changes and resize
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                // Margins are a quarter of the display width in device-independent units, e.g.
                // 2048 px at density 2 gives 256 on each side.
                double sidesMargin = (int)(DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density * 0.25);
                parentPopupStack.Margin = new Thickness(sidesMargin, 0, sidesMargin, 0);
            }
            base.OnSizeAllocated(width, height);
        }
    }
}
