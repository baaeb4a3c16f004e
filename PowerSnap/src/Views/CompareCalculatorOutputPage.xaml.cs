/*
 * A page built from its XAML that, on iOS only, makes its scroll view re-measure each time one of
 * the view's properties changes.
 */
using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Helpers;
using PowerSnap.Infrastructure;

namespace PowerSnap.Views
{
    public partial class CompareCalculatorOutputPage : BaseContentPage
    {
        public CompareCalculatorOutputPage()
        {
            InitializeComponent();
        }

        private void ScrollVw_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other platforms ignore the event, so the layout pass is only repeated on iOS.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ((IView)ScrollVw)?.InvalidateMeasure();
            }
        }
    }
}
