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
        if (!IsPopupChange)
            (BindingContext as FileCardOutputPageViewModel)?.OnPageLoad();
    }
}
