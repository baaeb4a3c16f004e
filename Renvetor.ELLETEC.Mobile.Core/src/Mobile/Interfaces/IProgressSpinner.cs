namespace Renvetor.ELLETEC.Mobile.Core.Interfaces
{
    /// <summary>
    /// The busy spinner shown over the app while it waits.
    /// </summary>
    public interface IProgressSpinner
    {
        /// <summary>
        /// The route the app is going to, kept for the page that handles it after the spinner.
        /// </summary>
        string CurrentUri { get; set; }

        void ShowLoading(bool isCancellable = false);

        void HideLoading();

        Task CloseLoading();
    }
}
