using PowerSnap.Infrastructure;

namespace PowerSnap.Views;

public partial class SendUsFeedbackPage : BaseContentPage
{
    public SendUsFeedbackPage()
    {
        InitializeComponent();
    }
}
