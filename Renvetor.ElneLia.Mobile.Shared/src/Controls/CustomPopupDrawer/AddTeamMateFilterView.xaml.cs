/*
 * Shows a popup that can be closed by its own button or by a "CloseFilterPopup" string message
 * sent through the weak messenger to the application. Either route raises CloseButtonEventHandler
 * and then removes the message registration, so later messages do not reach this page. The page
 * also tints its header from the ColorScheme resource and sizes its main frame by platform.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class AddTeamMateFilterView : PopupPage
{
    public bool Subscribe { get; set; } = true;
    readonly EventArgs e = EventArgs.Empty;
    public AddTeamMateFilterView()
    {
        InitializeComponent();
        BackgroundColor = Color.FromArgb("#80000000");
        FilterHeaderColor();

        // The property initializer runs before the constructor body, so this check is true for
        // every new instance.
        if(Subscribe)
        {
            WeakReferenceMessenger.Default.Register<Application, string>(Application.Current, "CloseFilterPopup", (r, v) =>
            {
                CloseButtonEventHandler?.Invoke(this, e);
                WeakReferenceMessenger.Default.Unregister<Application, string>(Application.Current, "CloseFilterPopup");
            });
        }
        Subscribe = false;
    }

    public EventHandler CloseButtonEventHandler { get; set; }

    void CloseButton_Clicked(object sender, EventArgs e)
    {
        CloseButtonEventHandler?.Invoke(this, e);

        WeakReferenceMessenger.Default.Unregister<Application, string>(Application.Current, "CloseFilterPopup");
    }
    protected override void OnSizeAllocated(double width, double height)
    {
        try
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // A width of 400 gives a 100 left margin, so the frame takes the right three
                // quarters of the page.
                MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 0);
            }
            else
            {
                MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 25);
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    // On iOS tablets the frame is also 37 shorter than the page.
                    MainCustomFrame.HeightRequest = height - 37;
                    MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 25);
                }
            }
            base.OnSizeAllocated(width, height);
        }
        catch
        {

        }
    }

    void FilterHeaderColor()
    {
        var isSelected = Application.Current.Resources["ColorScheme"];
        // Any other value, or a value that is not a string, leaves the header colour unchanged.
        switch (isSelected as string)
        {
            case "Blue":
                FilterHeader.BackgroundColor = Color.FromArgb("#005595");
                break;
            case "Green":
                FilterHeader.BackgroundColor = Color.FromArgb("#003300");
                break;
            case "Black":
                FilterHeader.BackgroundColor = Color.FromArgb("#000000");
                break;
        };
    }

    void ScrollVw_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // On iOS, each property change on the scroll view makes it measure itself again.
            ScrollVw?.InvalidateMeasure();
        }
    }
}
