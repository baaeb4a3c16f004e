/*
 * Shows a popup with a half-transparent black backdrop and hands its three button clicks to
 * handlers that the caller assigns. On Android it also pushes the main grid down in proportion to
 * the page height.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ChatBotPDFViewer : PopupPage
{
    public EventHandler OKButtonEventHandler { get; set; }
    public EventHandler CancelButtonEventHandler { get; set; }
    public EventHandler CloseButtonEventHandler { get; set; }

    public ChatBotPDFViewer()
    {
        InitializeComponent();
        // ARGB string: alpha 0x80 gives black at about half opacity over the page underneath.
        this.BackgroundColor = Color.FromArgb("#80000000");
    }

    private void OKButton_Clicked(object sender, EventArgs e)
    {
        // If no handler is assigned, the click does nothing. The sender passed on is the popup,
        // not the button.
        OKButtonEventHandler?.Invoke(this, e);
    }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        CancelButtonEventHandler?.Invoke(this, e);
    }

    private void CloseButton_Clicked(object sender, EventArgs e)
    {
        CloseButtonEventHandler?.Invoke(this, e);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // This runs on every size allocation, so the margin follows rotation. For example, a
        // height of 800 gives a top margin of 40 on Android; other platforms reset it to zero.
        if (DeviceInfo.Platform == DevicePlatform.Android)
            PDFViewerMainGrid.Margin = new Thickness(0, height * 0.05, 0, 0);
        else
            PDFViewerMainGrid.Margin = new Thickness(0, 0, 0, 0);

        base.OnSizeAllocated(width, height);
    }
}
