/*
 * Backs a PDF viewer page with a file path and two icon visibility flags, each raising a change
 * notification only when its value actually changes. The constructor takes the path from a static
 * value on ChatBotPageViewModel and shows both icons unless the shared
 * Constants.DisablePreviewIcons flag is set. A "DisablePDFPreviewIcons" message later hides both
 * icons and clears that flag.
 */
using CommunityToolkit.Mvvm.Messaging;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels.ChatBot
{
    public class ChatbotPdfViewerViewModel : ViewModelBase
    {
        #region FilePath

        private string _filePath;
        public string FilePath
        {
            get => _filePath;
            set
            {
                // Ordinal comparison, so two nulls or identical text skip the notification.
                if (string.Equals(_filePath, value, System.StringComparison.Ordinal))
                    return;
                _filePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }
        #endregion FilePath

        #region OKVisible

        private bool _okVisible;
        public bool OkVisible
        {
            get => _okVisible;
            set
            {
                if (_okVisible == value)
                    return;
                _okVisible = value;
                RaisePropertyChanged(nameof(OkVisible));
            }
        }
        #endregion OKVisible

        #region BackVisible
        
        private bool _backVisible = false;
        public bool BackVisible
        {
            get => _backVisible;
            set
            {
                if (_backVisible == value)
                    return;
                _backVisible = value;
                RaisePropertyChanged(nameof(BackVisible));
            }
        }
        #endregion 


        public ChatbotPdfViewerViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            // When the flag is already set at construction, both icons keep their false defaults.
            if (Constants.DisablePreviewIcons == false)
            {
                OkVisible = true;
                BackVisible = true;
            }
            // The static path is read once here, when the view model is built.
            FilePath = ChatBotPageViewModel.PdfFilePath;
            WeakReferenceMessenger.Default.Register<string, string>(this, "DisablePDFPreviewIcons", (senders, e) =>
            {
                // The message payload is ignored. Clearing the flag after hiding lets the next
                // viewer show its icons again.
                if(Constants.DisablePreviewIcons == true)
                {
                    OkVisible = false;
                    BackVisible = false;
                    Constants.DisablePreviewIcons = false;
                }
            });
        }
    }
}
