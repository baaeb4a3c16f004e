using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class FileCardOutputPage : BaseContentPage
{
    public FileCardOutputPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        (BindingContext as FileCardOutputPageViewModel)?.OnPageLoad();
    }
}
