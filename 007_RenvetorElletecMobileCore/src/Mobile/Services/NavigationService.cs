using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Pages;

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
                await BeneathPopups(route, () => Shell.Current.GoToAsync(route, animate));
            }
            else
            {
                await BeneathPopups(route, () => Shell.Current.GoToAsync(route, animate, new Dictionary<string, object>(parameters)));
            }
            InitialiseCurrentPage();
        }

        public async Task GoToAsync(string route, bool animate = false)
        {
            await BeneathPopups(route, () => Shell.Current.GoToAsync(route, animate));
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
        /// Leaves the page on top, named by the caller (beneath the popups shown, as a move to "..").
        /// </summary>
        public async Task PopAsync(string pageName)
        {
            if (Shell.Current.Navigation.NavigationStack.Count > 1)
            {
                await BeneathPopups("..", () => Shell.Current.Navigation.PopAsync(false));
            }
            InitialiseCurrentPage();
        }

        /// <summary>
        /// Popups lie over the pages and are no part of the Shell's route: for a move relative to the page shown (a page
        /// pushed, ".."), those on top of the window's modal stack are taken off while the Shell moves, and those still
        /// shown are put back over the page it shows. A move to an absolute route leaves every modal page by itself. They
        /// go through the window's modal stack, as MopupService shows them: through the Shell the page beneath took their
        /// removal for its own leaving ("..").
        /// </summary>
        private static async Task BeneathPopups(string route, Func<Task> move)
        {
            var navigation = Shell.Current.Window.Navigation;
            var popups = new Stack<Page>();
            while (!route.StartsWith("/") && navigation.ModalStack.Count > 0 && navigation.ModalStack[navigation.ModalStack.Count - 1] is PopupPage)
            {
                popups.Push(await navigation.PopModalAsync(false));
            }
            try
            {
                await move();
            }
            finally
            {
                while (popups.Count > 0)
                {
                    var popup = popups.Pop();
                    if (MopupService.Instance.PopupStack.Contains(popup))
                    {
                        await navigation.PushModalAsync(popup, false);
                    }
                }
            }
        }

        private void InitialiseCurrentPage()
        {
            _initialiserService.Initialise(Shell.Current?.CurrentPage?.BindingContext);
        }
    }
}
