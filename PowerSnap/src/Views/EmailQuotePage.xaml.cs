using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class EmailQuotePage : BaseContentPage
{
    public EmailQuotePage()
    {
        InitializeComponent();
    }
}
