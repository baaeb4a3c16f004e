namespace Renvetor.ELLETEC.Mobile.Core.Interfaces
{
    /// <summary>
    /// Moves between the app's pages by Shell route.
    /// </summary>
    public interface INavigationService
    {
        INavigation Navigation { get; }

        Task NavigateToAsync(string route, IDictionary<string, object> parameters = null, bool animate = false);

        Task GoToAsync(string route, bool animate = false);

        Task GoToAsync<T>(string route, Action<T> initialiser, bool animate = false);

        Task GoBackAsync(bool animate = false);

        Task GoToRootAsync(bool animate = false);

        Task GoToShellRootAsync(bool isPop, string targetUri);

        Task PopAsync(string pageName);
    }
}
