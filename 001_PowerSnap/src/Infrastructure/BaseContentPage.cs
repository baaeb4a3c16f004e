using Microsoft.Maui.Controls;
using Renvetor.ELLETEC.Mobile.Core.Services;

namespace PowerSnap.Infrastructure;

/// <summary>
/// The base of the app's pages. Pages take their view model from the Locator and override the appearing,
/// disappearing, back-button, navigated-to and size hooks of ContentPage.
/// </summary>
public class BaseContentPage : ContentPage
{
    private bool _coveredByPopup;

    /// <summary>
    /// True while the page disappears because a popup opens over it, or appears again because that popup closed.
    /// Popups are pages on the window's modal stack in this build, so they make the page beneath disappear and
    /// appear; on the phone a popup lies over the page, which stays shown. Pages skip their view model's load and
    /// unload then.
    /// </summary>
    protected bool IsPopupChange { get; private set; }

    protected override void OnAppearing()
    {
        IsPopupChange = _coveredByPopup;
        _coveredByPopup = false;
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // A popup pushed on the window's modal stack is already the shell's current page when the page beneath disappears.
        IsPopupChange = _coveredByPopup = MopupService.Instance.PopupStack.Count > 0
            && (Shell.Current?.CurrentPage == this || Shell.Current?.CurrentPage is Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage);
        base.OnDisappearing();
    }
}
