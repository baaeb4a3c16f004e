using Microsoft.Maui.Controls;

namespace PowerSnap.Infrastructure;

/// <summary>
/// The base of the app's pages. Pages take their view model from the Locator and override the appearing,
/// disappearing, back-button, navigated-to and size hooks of ContentPage.
/// </summary>
public class BaseContentPage : ContentPage
{
}
