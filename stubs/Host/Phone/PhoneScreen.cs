// Phone stand-in host: the phone's screen. As the platform's shell renderer does when it shows a shell, it creates the
// page of the shell's current content (a content given as a template is only created when it is shown).
namespace PowerSnap.Host
{
    public static class PhoneScreen
    {
        /// <summary>Shows the window's page from now on, and each page the window is given later.</summary>
        public static void Show(Window window)
        {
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
    }
}
