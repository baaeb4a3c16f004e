using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class VerifyOtpPage : BaseContentPage
{
    public VerifyOtpPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        (BindingContext as VerifyOtpPageViewModel)?.OnPageLoad();
    }
}
