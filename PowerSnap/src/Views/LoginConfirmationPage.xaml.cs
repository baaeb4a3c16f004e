using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class LoginConfirmationPage : BaseContentPage
{
    public LoginConfirmationPage()
    {
        InitializeComponent();
    }
}
