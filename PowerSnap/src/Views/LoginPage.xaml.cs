using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class LoginPage : BaseContentPage
{
    public LoginPage()
    {
        InitializeComponent();
    }
}
