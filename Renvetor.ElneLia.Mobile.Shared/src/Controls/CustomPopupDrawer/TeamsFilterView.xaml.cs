/*
 * Shows a filter panel as a popup page and reports its closing through CloseButtonEventHandler.
 * The constructor tints the backdrop and colors the header from the app's ColorScheme resource. It
 * also registers Application.Current with the default weak messenger under the "CloseFilterPopup"
 * token. Either that message or the close button raises the handler and then removes the
 * registration. Size changes push the frame right by a quarter of the page width.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeamsFilterView : PopupPage
    {
        public bool Subscribe { get; set; } = true;
        /// <summary>
        /// Shared empty arguments passed to the handler when the close comes from a message rather
        /// than a button click.
        /// </summary>
        readonly EventArgs e = EventArgs.Empty;
        public TeamsFilterView()
        {
            InitializeComponent();
            BackgroundColor = Color.FromArgb("#80000000");
            FilterHeaderColor();
            // Subscribe still holds its initializer value of true here, because property
            // initializers run before the constructor body.
            if (Subscribe)
                WeakReferenceMessenger.Default.Register<Application, string>(Application.Current, "CloseFilterPopup", (sender, arg) =>
                {
                    CloseButtonEventHandler?.Invoke(this, e);
                    // Unregistering inside the callback keeps later messages under the same token
                    // from raising the handler again.
                    WeakReferenceMessenger.Default.Unregister<Application, string>(Application.Current, "CloseFilterPopup");
                });
            Subscribe = false;
        }

        public EventHandler CloseButtonEventHandler { get; set; }

        /// <summary>
        /// Close the filter view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            CloseButtonEventHandler?.Invoke(this, e);
            // Removing the registration here keeps a later "CloseFilterPopup" message from
            // invoking the handler a second time.
            WeakReferenceMessenger.Default.Unregister<Application, string>(Application.Current, "CloseFilterPopup");
        }

        /// <summary>
        /// Overrides the OnSizeAllocated Method of the Base Content page
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                //called when size has change, and we can have the 
                //actual screen sizes
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // For a width of 400 the left margin becomes 100, so the frame fills the right
                    // three quarters. Android gets no bottom margin.
                    MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 0);
                }
                else
                {
                    MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 25);
                    // Tablets also stretch the frame to the full allocated height.
                    if (DeviceInfo.Idiom == DeviceIdiom.Tablet) 
                    { 
                        MainCustomFrame.HeightRequest = height ;
                        MainCustomFrame.Margin = new Thickness(width * 0.25, 0, 0, 25);
                    }

                }

                base.OnSizeAllocated(width, height);
            }
            catch (Exception exe )
            {
                // An exception thrown before the base call also skips that call and is discarded
                // here.
                exe.ToString();
            }
        }

        private void FilterHeaderColor()
        {
            // Schemes other than Blue, Green and Black leave the header's color unchanged.
            switch (Application.Current.Resources["ColorScheme"])
            {
                case "Blue":
                    FilterHeader.BackgroundColor = Color.FromArgb("#005595");
                    break;
                case "Green":
                    FilterHeader.BackgroundColor = Color.FromArgb("#003300");
                    break;
                case "Black":
                    FilterHeader.BackgroundColor = Color.FromArgb("#000000");
                    break;
            }
        }

        private void ScrollVw_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // Only on iOS does each property change of the scroll view make it remeasure.
                ScrollVw?.InvalidateMeasure();
            }
        }

    }
}
