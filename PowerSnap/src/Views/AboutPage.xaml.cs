using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class AboutPage : BaseContentPage
{
    public AboutPage()
    {
        InitializeComponent();
    }
}
