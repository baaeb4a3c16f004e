using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ELLETEC.Mobile.Core.Services
{
    /// <summary>
    /// Shows <see cref="PopupPage"/>s on the modal stack of the app's window and keeps its own list of the popups shown.
    /// </summary>
    public class MopupService
    {
        private static MopupService _instance;

        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static MopupService Instance => _instance ??= new MopupService();

        /// <summary>
        /// The popups shown, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public int CountPopupStack()
        {
            return _popupStack.Count;
        }

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Contains(page))
            {
                throw new InvalidOperationException("The popup is already shown.");
            }
            _popupStack.Add(page);
            try
            {
                await GetNavigation().PushModalAsync(page, false);
            }
            catch
            {
                _popupStack.Remove(page);
                throw;
            }
            if (!_popupStack.Contains(page))
            {
                // Removed while it was being pushed: take it off now that it is on the modal stack.
                await RemoveModalAsync(page);
                return;
            }
            if (animate)
            {
                await page.AppearingAnimation();
            }
        }

        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup is shown.");
            }
            return RemovePageAsync(_popupStack[_popupStack.Count - 1], animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_popupStack.Remove(page))
            {
                throw new InvalidOperationException("The popup is not shown.");
            }
            if (animate)
            {
                await page.DisappearingAnimation();
            }
            await RemoveModalAsync(page);
        }

        private static async Task RemoveModalAsync(PopupPage page)
        {
            var navigation = GetNavigation();
            if (!navigation.ModalStack.Contains(page))
            {
                // Still being pushed: PushAsync takes it off.
                return;
            }
            // Pages above it are taken off and put back, since a modal page can only be popped from the top.
            var above = new Stack<Page>();
            while (navigation.ModalStack.Count > 0 && navigation.ModalStack[navigation.ModalStack.Count - 1] != page)
            {
                above.Push(await navigation.PopModalAsync(false));
            }
            if (navigation.ModalStack.Count > 0)
            {
                await navigation.PopModalAsync(false);
            }
            while (above.Count > 0)
            {
                await navigation.PushModalAsync(above.Pop(), false);
            }
        }

        private static INavigation GetNavigation()
        {
            // The window's own modal stack: popups are no shell navigation (the shell would route to them by name, and
            // a popup shown over another one could not be taken off).
            var window = Application.Current?.Windows.FirstOrDefault();
            if (window?.Page == null)
            {
                throw new InvalidOperationException("The app has no window to show a popup on.");
            }
            return window.Navigation;
        }
    }
}
