using Renvetor.ELLETEC.Mobile.Core.Pages;

namespace Renvetor.ELLETEC.Mobile.Core.Services
{
    /// <summary>
    /// Shows <see cref="PopupPage"/>s in a layer of their own over the app's window: the pages beneath stay shown, and a
    /// page the Shell goes to while a popup shows goes beneath the popup.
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
            // The window holds the popup, so the popup finds the app's resources and services and tells the app it appears.
            page.Parent = Application.Current?.Windows.FirstOrDefault() ?? throw new InvalidOperationException("The app has no window to show a popup on.");
            _popupStack.Add(page);
            ((IPageController)page).SendAppearing();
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
            ((IPageController)page).SendDisappearing();
            if (animate)
            {
                await page.DisappearingAnimation();
            }
            if (!_popupStack.Contains(page))
            {
                page.Parent = null;
            }
        }
    }
}
