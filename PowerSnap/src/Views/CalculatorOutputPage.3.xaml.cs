/*
 * On each appearance, sets every image in the page content to opacity 0.99, deferring unloaded
 * images until they load and the busy indicators stop, then hides those indicators.
 */
using PowerSnap.Infrastructure;
using PowerSnap.ViewModels;
using Microsoft.Maui.Controls;
using System.Threading.Tasks;

namespace PowerSnap.Views
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class CalculatorOutputPage : BaseContentPage
    {
        public CalculatorOutputPage()
        {
            InitializeComponent();
        }
        
        protected override void OnAppearing()
        {
            // Covers Content itself as well as its descendants.
            foreach (var item in this.Content.GetLogicalDescendantsAndSelf<View>())
            {
                if (item is Image image)
                {
                    if (!image.IsLoaded)
                    {
                        image.Loaded += async (sender, e) =>
                        {
                            // Polls every 200 ms and exits as soon as either indicator stops
                            // running.
                            while (this.ActivityIndicator.IsRunning && BusyContainer.IsRunning)
                            {
                                await Task.Delay(200);
                            }

                            try
                            {
                                ((Image)sender).Opacity = 0.99;
                            }
                            finally
                            {
                                // In finally, so the indicators are cleared even if the opacity
                                // assignment throws.
                                this.ActivityIndicator.IsVisible = false;
                                BusyContainer.IsRunning = false;
                            }
                        };

                        // The Loaded handler sets opacity later, so the direct assignment is
                        // skipped.
                        continue;
                    }

                    image.Opacity = 0.99;
                }
            }
        }
    }
}
