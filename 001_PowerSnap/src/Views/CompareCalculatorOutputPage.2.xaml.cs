using PowerSnap.Infrastructure;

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
