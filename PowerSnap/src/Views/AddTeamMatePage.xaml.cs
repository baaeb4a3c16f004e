using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;

namespace PowerSnap.Views;

public partial class AddTeamMatePage : BaseContentPage
{
    public AddTeamMatePage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is AddTeamMatePageViewModel vm)
        {
            vm.OnScrollToTop = animated => ScrollVw.ScrollToAsync(0, 0, animated);
            vm.OnPageLoad();
        }
    }
}
