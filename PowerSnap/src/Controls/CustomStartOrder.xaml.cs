/*
 * A MAUI content view exposes bindable Title and Image strings, and each change is pushed into the
 * XAML elements named title and image. It also has a Rect property that raises a change
 * notification. A static helper finds an element's position by adding up X and Y offsets through
 * its parent chain. When that chain reaches a DashBoardPage, the helper stores the page's size as
 * a ToolTipModel rectangle in the app cache and saves it. Errors in the change handlers are
 * swallowed, and the helper returns an empty rectangle when it fails.
 */
using System;
using System.Drawing;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PowerSnap.Views;
using Renvetor.ElneLia.Mobile.Models;
namespace PowerSnap.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomStartOrder : ContentView
    {
        public static readonly BindableProperty TitleProperty =
             BindableProperty.Create("Title", typeof(string), typeof(CustomStartOrder),
                 propertyChanged: TitleTextPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create("Image", typeof(string), typeof(CustomStartOrder),
                 propertyChanged: ImagePropertyChanged, defaultBindingMode: BindingMode.OneWay);

        private System.Drawing.Rectangle _rect;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                // An ordinal match skips SetValue, so the change callback does not run again for
                // identical text; two nulls also count as equal.
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(TitleProperty, value);
            }
        }

        public string Image
        {
            get => (string)GetValue(ImageProperty); set
            {
                if (string.Equals(Image, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(ImageProperty, value);
            }
        }

        private double? _width = 0, _height = 0;

        public CustomStartOrder()
        {
            InitializeComponent();
            // A default Rectangle equals the field's default value, so the setter returns early
            // and no change notification fires here.
            this.Rect = new System.Drawing.Rectangle();
        }

        public System.Drawing.Rectangle Rect
        {
            get => _rect;
            set
            {
                if (_rect == value)
                {
                    return;
                }
                _rect = value;
                OnPropertyChanged(nameof(Rect));
            }
        }

        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var customInputView = (CustomStartOrder)bindable;
                // A null new value sets the label text to null.
                customInputView.title.Text = newValue?.ToString();
            }
            catch
            {
            }
        }

        private static void ImagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var customInputView = (CustomStartOrder)bindable;
                customInputView.image.Text = newValue?.ToString();
            }
            catch
            {
            }
        }

        public static System.Drawing.Rectangle GetScreenCoordinates(VisualElement view, double width, double height)
        {
            try
            {
                double x = view.X;
                double y = view.Y;
                var parent = view.Parent as VisualElement;


                // Each X and Y is relative to its parent, so the sums give a position within the
                // page. For example, a view at (10,5) inside a parent at (20,40) that sits
                // directly on the page gives (30,45). The page's own offset is not added.
                while (parent != null && !(parent is DashBoardPage))
                {
                    x += parent.X;
                    y += parent.Y;
                    parent = parent.Parent as VisualElement;
                }
                // The cache is written only when the walk stops at a DashBoardPage; otherwise the
                // walk runs to the top visual ancestor and the cache is left alone.
                if (parent is DashBoardPage)
                {
                    App.Services.AppCache.State.MoreMenuToolTipModel = new ToolTipModel()
                    {
                        Rect = new System.Drawing.Rectangle(0, 0, (int)parent.Width, (int)parent.Height)
                    };
                    App.Services.AppCache.Save();
                }
                // The summed position and the given size are truncated to int, so 30.7 becomes 30.
                return new System.Drawing.Rectangle((int)x, (int)y, (int)width, (int)height);
            }
            catch (Exception ex)
            {
                // Any exception yields an all-zero rectangle, which looks the same as a zero-size
                // element at the origin.
                return new System.Drawing.Rectangle();
            }
        }
    }
}
