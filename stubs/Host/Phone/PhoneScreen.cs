// Phone stand-in host: the phone's screen. As the platform's shell renderer does when it shows a shell, it creates the
// page of the shell's current content (a content given as a template is only created when it is shown), and it lays
// each page out when it appears (a popup too), as the platform's layout pass does.
namespace PowerSnap.Host
{
    public static class PhoneScreen
    {
        /// <summary>The room (in device-independent units) that Android's status bar and Material tab bar take.</summary>
        private const double StatusBar = 24;
        private const double TabBar = 56;

        /// <summary>Shows the window's page from now on, and each page the window is given later.</summary>
        public static void Show(Window window)
        {
            Application.Current.PageAppearing += (sender, page) => LayOut(page);
            window.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Window.Page))
                    Show(window.Page);
            };
            Show(window.Page);
        }

        private static void Show(Page page)
        {
            if (page is Shell shell)
            {
                shell.Navigated += (sender, e) => ShowCurrentContent(shell);
                // The shell reports a navigation to another item or tab once its page appears: create it when the
                // current item or tab changes.
                shell.PropertyChanged += (sender, e) => Changed(shell, e.PropertyName);
                foreach (var item in shell.Items)
                {
                    item.PropertyChanged += (sender, e) => Changed(shell, e.PropertyName);
                    foreach (var section in item.Items)
                        section.PropertyChanged += (sender, e) => Changed(shell, e.PropertyName);
                }
                ShowCurrentContent(shell);
            }
        }

        private static void Changed(Shell shell, string propertyName)
        {
            if (propertyName == nameof(Shell.CurrentItem))
                shell.Dispatcher.Dispatch(() => ShowCurrentContent(shell));
        }

        private static void ShowCurrentContent(Shell shell)
        {
            (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
        }

        /// <summary>
        /// Lays a page out as the phone does when it appears: the first time at the screen's size, then at the room that
        /// the status bar and the tab bar leave it (a page laid out before keeps its size).
        /// </summary>
        private static void LayOut(Page page)
        {
            var display = DeviceDisplay.Current.MainDisplayInfo;
            var screen = new Size(display.Width / display.Density, display.Height / display.Density);
            page.Dispatcher.Dispatch(() =>
            {
                if (page.Width < 0)
                    Arrange(page, screen);
                page.Dispatcher.Dispatch(() => Arrange(page, new Size(screen.Width, screen.Height - StatusBar - TabBar)));
            });
        }

        private static void Arrange(IView page, Size size)
        {
            page.Measure(size.Width, size.Height);
            page.Arrange(new Rect(Point.Zero, size));
            ArrangeChildren(page);
        }

        /// <summary>Arranges what a view holds in the frame it was given, and so on down, as each native view lays out its own.</summary>
        private static void ArrangeChildren(IView view)
        {
            if (view.Visibility == Visibility.Collapsed)
                return;
            (view as ICrossPlatformLayout)?.CrossPlatformArrange(new Rect(Point.Zero, view.Frame.Size));
            foreach (var child in ((IVisualTreeElement)view).GetVisualChildren().OfType<IView>())
                ArrangeChildren(child);
        }
    }
}
