using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class TeamsScreen : BaseContentPage
{
    public TeamsScreen()
    {
        InitializeComponent();
    }
}
