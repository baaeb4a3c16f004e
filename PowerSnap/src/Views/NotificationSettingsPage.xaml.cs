using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class NotificationSettingsPage : BaseContentPage
{
    public NotificationSettingsPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        (BindingContext as NotificationSettingsPageViewModel)?.OnPageLoad();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        (BindingContext as NotificationSettingsPageViewModel)?.OnPageUnLoad();
    }
}
