using Renvetor.ELLETEC.Mobile.Core.Interfaces;

namespace Renvetor.ELLETEC.Mobile.Core.Services
{
    /// <summary>
    /// Navigates through the app's Shell. After each move the page shown gets the set-up step kept for its view model.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IInitialiserService _initialiserService;

        public NavigationService(IInitialiserService initialiserService)
        {
            _initialiserService = initialiserService;
        }

        public INavigation Navigation => Shell.Current.Navigation;

        public async Task NavigateToAsync(string route, IDictionary<string, object> parameters = null, bool animate = false)
        {
            if (parameters == null)
            {
                await Shell.Current.GoToAsync(route, animate);
            }
            else
            {
                await Shell.Current.GoToAsync(route, animate, new Dictionary<string, object>(parameters));
            }
            InitialiseCurrentPage();
        }

        public async Task GoToAsync(string route, bool animate = false)
        {
            await Shell.Current.GoToAsync(route, animate);
            InitialiseCurrentPage();
        }

        public Task GoToAsync<T>(string route, Action<T> initialiser, bool animate = false)
        {
            if (initialiser != null)
            {
                _initialiserService.SetInitialiser(initialiser);
            }
            return GoToAsync(route, animate);
        }

        public Task GoBackAsync(bool animate = false)
        {
            return GoToAsync("..", animate);
        }

        public async Task GoToRootAsync(bool animate = false)
        {
            await Shell.Current.Navigation.PopToRootAsync(animate);
            InitialiseCurrentPage();
        }

        public async Task GoToShellRootAsync(bool isPop, string targetUri)
        {
            if (isPop)
            {
                await Shell.Current.Navigation.PopToRootAsync(false);
            }
            if (string.IsNullOrEmpty(targetUri))
            {
                InitialiseCurrentPage();
            }
            else
            {
                await GoToAsync(targetUri);
            }
        }

        /// <summary>
        /// Leaves the page on top, named by the caller.
        /// </summary>
        public async Task PopAsync(string pageName)
        {
            if (Shell.Current.Navigation.NavigationStack.Count > 1)
            {
                await Shell.Current.Navigation.PopAsync(false);
            }
            InitialiseCurrentPage();
        }

        private void InitialiseCurrentPage()
        {
            _initialiserService.Initialise(Shell.Current?.CurrentPage?.BindingContext);
        }
    }
}
