/*
 * Shows a dimmed popup whose tooltip is placed relative to a tab bar, and passes background taps
 * on to CancelButtonEventHandler. The constructor sizes the box and frame from the tab bar and
 * sets ToolTipRectangle. Later width changes widen the frame on tablets.
 */
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Rectangle = System.Drawing.Rectangle;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer
{
    public partial class MoreMenuToolTipView : PopupPage
    {
        private Rectangle _toolTipRectangle;
        public EventHandler CancelButtonEventHandler { get; set; }
        public Rectangle ToolTipRectangle
        {
            get => _toolTipRectangle;
            set
            {
                _toolTipRectangle = value;
                OnPropertyChanged(nameof(ToolTipRectangle));
            }
        }

        /// <summary>
        /// Last width seen by OnSizeAllocated; zero means none has been recorded yet.
        /// </summary>
        double _width = 0;
        public MoreMenuToolTipView(Rectangle rect, double tabBarWidth, double tabBarHeight)
        {
            InitializeComponent();

            this.BackgroundColor = Color.FromArgb("#80000000");
            moreMenu.BackgroundClicked += CancelButton_Clicked;

            boxView.HeightRequest = tabBarHeight;
            fr.WidthRequest = tabBarWidth / 2;

            // For TabBar
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // With rect width 400 and tab bar 80, x is 280 on iOS phones and non-iOS
                // platforms, and 200 on other iOS idioms; width is 200.
                var xVal = rect.Width / 2d;
                if (DeviceInfo.Idiom == DeviceIdiom.Phone) xVal += tabBarWidth;

                ToolTipRectangle = new Rectangle((int)xVal, 0, rect.Width / 2, (int)AbsoluteLayout.AutoSize);
            }
            else
            {
                ToolTipRectangle = new Rectangle((int)(rect.Width / 2 + tabBarWidth), 0, rect.Width / 2, (int)AbsoluteLayout.AutoSize);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The first allocation only records the width, and repeat calls with the same width do
            // nothing.
            if (_width == 0)
            {
                _width = width;
                return;
            }
            if (_width == width) return;
            _width = width;

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                // Uses display width in device-independent units times 0.95, so 2000 px at density
                // 2 gives 950 and a frame 475 wide.
                var currenthidth = (int)(DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density * 0.95);
                fr.WidthRequest = currenthidth / 2d;
                moreStack.Orientation = StackOrientation.Horizontal;
            }

            base.OnSizeAllocated(width, height);

        }

        void CancelButton_Clicked(object sender, EventArgs e)
        {
            // Does nothing when no handler is assigned.
            CancelButtonEventHandler?.Invoke(this, e);
        }
    }
}
