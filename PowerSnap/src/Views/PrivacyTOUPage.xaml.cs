using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class PrivacyTOUPage : BaseContentPage
{
    public PrivacyTOUPage()
    {
        InitializeComponent();
    }
}
