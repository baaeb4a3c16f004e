using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Helpers;
using PowerSnap.Infrastructure;
using PowerSnap.Messaging.Messages;
using PowerSnap.Models;
using PowerSnap.ViewModel;

namespace PowerSnap.Views
{
    public partial class CompareCalculatorOutputPage : BaseContentPage
    {
        public CompareCalculatorOutputPage()
        {
            InitializeComponent();
        }
    }
}
