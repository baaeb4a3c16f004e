/*
 * Shows a tooltip on a half-transparent popup page, placed against a rectangle the caller passes
 * in. The constructor picks layout margins by device idiom and platform, then works out
 * ToolTipRectangle, which the XAML reads because the page is its own BindingContext. Taps on the
 * background go out through CancelButtonEventHandler. On tablets, each later change in width
 * resizes the box and frame to half of 95% of the display width.
 */
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolTipView : PopupPage
    {
        public EventHandler CancelButtonEventHandler { get; set; }

        /// <summary>
        /// The setter raises OnPropertyChanged so that bindings on this page move the tooltip when
        /// the value changes.
        /// </summary>
        public Rectangle ToolTipRectangle
        {
            get => _toolTipRectangle;
            set
            {
                _toolTipRectangle = value;
                OnPropertyChanged(nameof(ToolTipRectangle));
            }
        }
        public double StatusBarHeight { get; set; }
        private Rectangle _toolTipRectangle;
        /// <summary>
        /// Holds the last width seen by OnSizeAllocated, and zero means no size has come in yet.
        /// </summary>
        private double _width = 0;

        public ToolTipView(Rectangle rect, double statusBarHeight = 0)
        {
            try{
                InitializeComponent();
                this.BackgroundColor = Color.FromArgb("#80000000");
                StatusBarHeight = statusBarHeight;
                BindingContext = this;
                toolTip.BackgroundClicked += CancelButton_Clicked;
                Task.Delay(100);
                boxView.WidthRequest = rect.Width / 2.0;

                if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    frame.WidthRequest = 160;
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                        tooltipAbsoluteLayout.Margin = new Thickness(0, rect.Top, rect.Left, 0);
                    else
                        tooltipAbsoluteLayout.Margin = new Thickness(0, 135, 22, 0);
                }
                else
                {
                    tooltipAbsoluteLayout.Margin = new Thickness(0, 135, 22, 0);
                }
                    
                if (DeviceInfo.Idiom == DeviceIdiom.Phone && DeviceInfo.Platform == DevicePlatform.iOS && DeviceDisplay.MainDisplayInfo.Width > DeviceDisplay.MainDisplayInfo.Height)
                {
                    // Applies to a landscape iOS phone and shifts left by the status bar height.
                    // For X=100, Width=200 and statusBarHeight=20, X becomes 180 and the width
                    // becomes 80.
                    ToolTipRectangle = new Rectangle(new Point((int)(rect.X + rect.Width / 2 - statusBarHeight), rect.Y), new Size((int)(rect.Width / 2 - statusBarHeight), (int)AbsoluteLayout.AutoSize));
                }
                else
                {

                    // Starts at the horizontal midpoint, one status bar height higher. For X=100,
                    // Y=300, Width=200 and StatusBarHeight=24, the point is (200, 276) and the
                    // width is 100.
                    ToolTipRectangle = new Rectangle(new Point(rect.X + rect.Width / 2, rect.Y - (int)StatusBarHeight), new Size(rect.Width / 2, (int)AbsoluteLayout.AutoSize));
                }
            }
            catch (XamlParseException ex)
            {
            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            // The first allocation only records the width and returns before the base call.
            if (_width == 0)
            {
                _width = width;
                return;
            }

            // An unchanged width skips the resize and the base call.
            if (_width == width)
                return;

            _width = width;

            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                var deviceDensity = DeviceDisplay.Current.MainDisplayInfo.Density;
                var deviceWidth = DeviceDisplay.Current.MainDisplayInfo.Width / deviceDensity;
                // A 2048-pixel display at density 2 gives 1024, so popupWidth is 972 and the box
                // and frame each get 486.
                int popupWidth = (int)(deviceWidth * 0.95);

                boxView.WidthRequest = popupWidth / 2.0;
                frame.WidthRequest = popupWidth / 2.0;
            }

            base.OnSizeAllocated(width, height);
        }
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            CancelButtonEventHandler?.Invoke(this, e);
        }
    }
}
