using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class WelcomeLaunchPage : BaseContentPage
{
    public WelcomeLaunchPage()
    {
        InitializeComponent();
    }
}
