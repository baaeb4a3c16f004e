using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class SetCommissionPage : BaseContentPage
{
    public SetCommissionPage()
    {
        InitializeComponent();
    }
}
