using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels;

/// <summary>
/// The About page: the app's version and build environment, and a menu that opens the privacy policy or the terms of
/// use. The More menus of the dashboard and the profile pass VersionNumber, MenuItemList and BuildEnvironment.
/// </summary>
public class AboutPageViewModel : ViewModelBase, IQueryAttributable
{
    private string _versionNumber;
    private string _buildEnvironment;
    private List<Item> _menuItemList;

    public string VersionNumber
    {
        get => _versionNumber;
        set
        {
            if (string.Equals(_versionNumber, value, StringComparison.Ordinal))
                return;
            _versionNumber = value;
            RaisePropertyChanged(nameof(VersionNumber));
        }
    }

    public string BuildEnvironment
    {
        get => _buildEnvironment;
        set
        {
            if (string.Equals(_buildEnvironment, value, StringComparison.Ordinal))
                return;
            _buildEnvironment = value;
            RaisePropertyChanged(nameof(BuildEnvironment));
        }
    }

    public List<Item> MenuItemList
    {
        get => _menuItemList;
        set
        {
            if (Equals(_menuItemList, value))
                return;
            _menuItemList = value;
            RaisePropertyChanged(nameof(MenuItemList));
        }
    }

    public CustomDelegateTimerCommand<Item> MenuItemTappedCommand { get; }

    public CustomDelegateTimerCommand GoToPreviousPageCommand { get; }

    public AboutPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        MenuItemTappedCommand = new CustomDelegateTimerCommand<Item>(MenuItemTapped, item => true);
        GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoToPreviousPageTapped, () => true);
    }

    protected override Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
    {
        AppLogger.SetScreenAndClassName("About Screen", nameof(AboutPageViewModel));
        return base.OnShellNavigatingIn(sender, args);
    }

    /// <summary>
    /// Opens the privacy policy or the terms of use, whose addresses come from the settings.
    /// </summary>
    private async Task MenuItemTapped(Item item)
    {
        var sourceUrl = item?.Text switch
        {
            "Privacy Policy" => _appSettings.PrivacyPolicyUrl,
            "Terms of Use" => _appSettings.TermsOfUseUrl,
            _ => null
        };
        if (sourceUrl == null)
            return;
        var navigationParameter = new Dictionary<string, object>
        {
            ["PageTitle"] = item.Text,
            ["SourceUrl"] = sourceUrl
        };
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            await AppNavigationService.NavigateToAsync("PrivacyTOUPage", navigationParameter, true));
    }

    private async Task GoToPreviousPageTapped()
    {
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.GoBackAsync(true));
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query == null || query.Count == 0)
            return;
        VersionNumber = query.TryGetValue(nameof(VersionNumber), out var version) ? version as string : VersionNumber;
        BuildEnvironment = query.TryGetValue(nameof(BuildEnvironment), out var environment) ? environment as string : BuildEnvironment;
        if (query.TryGetValue(nameof(MenuItemList), out var items) && items is IEnumerable<object> list)
            MenuItemList = list.OfType<Item>().ToList();
        query.Clear();
    }
}
