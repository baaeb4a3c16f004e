namespace Renvetor.ELLETEC.Mobile.Core.Interfaces
{
    /// <summary>
    /// Keeps a set-up step for a view model that runs when the app next navigates to that view model's page.
    /// </summary>
    public interface IInitialiserService
    {
        void SetInitialiser<T>(Action<T> initialiser);

        /// <summary>
        /// Runs and forgets the set-up step kept for the view model's type, if any.
        /// </summary>
        void Initialise(object viewModel);
    }
}
