/*
 * Popup page that slides in and out from the right and cannot be dismissed by tapping its
 * background; closing is left to whichever handler a caller assigns to CloseButtonEventHandler.
 */
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using Renvetor.ElneLia.Mobile.Shared.Helpers;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterView : Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage
    {
        public FilterView()
        {
            InitializeComponent();
            BackgroundInputTransparent = false;
            // With background taps ignored, the close button's handler is the only way this page
            // closes itself.
            CloseWhenBackgroundIsClicked = false;
            HasSystemPadding = true;
            Animation = new MoveAnimation() { PositionIn = MoveAnimationOptions.Right, PositionOut = MoveAnimationOptions.Right };
        }

        public EventHandler CloseButtonEventHandler { get; set; }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            // If no handler was assigned, the click does nothing.
            CloseButtonEventHandler?.Invoke(this, e);
        }

        private void ScrollVw_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The scroll view is remeasured after each of its property changes only on iOS.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ScrollVw?.InvalidateMeasure();
            }
        }
    }
