/*
 * Backs a file card detail page that has header tabs, contact groups, documents, progress tasks
 * and a per-contact message thread. Shell navigation hands in the file data through
 * ApplyQueryAttributes, which also builds the grouped contact list. OnPageLoad must run after
 * that, because it numbers documents and tasks and builds the message contact list from Contacts
 * and FileMsgs. Commands send taps to the email composer, phone dialer, maps, document download
 * and share pages, and the messaging flow. Sample file cards skip most actions that leave the
 * page. Sending messages is limited to ten per one-minute window by a timer and a counter that
 * both threads share.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Input;
using PowerSnap.Helpers;
using PowerSnap.Platforms;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using MoreLinq;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;
using ErrorAction = Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError.ErrorAction;
using ErrorSeverity = Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError.ErrorSeverity;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable, so Shell passes the navigation parameters to
    /// ApplyQueryAttributes before the page is shown, and OnPageLoad then finishes setup.
    /// </summary>
    public class FileCardOutputPageViewModel : ViewModelBase, IQueryAttributable
    {
        /// <summary>
        /// Static, so every instance shares it. GetContactsFromFilecard replaces it with a new
        /// list, the static helpers append to it, and that same list object is returned to
        /// LoadContacts.
        /// </summary>
        private static List<MessageContact> messageContacts = new List<MessageContact>();
        private FileDetail fileDetailInfo;
        private FileContacts contacts;
        private List<Tasks> tasks;
        private List<Documents> documents;
        private string selectedTab;
        private List<ContactDetilInformation> contactDetilInformations;
        /// <summary>
        /// Holds the Progress badge count that was cleared when that tab was opened, not a running
        /// total.
        /// </summary>
        private int progressCount;
        /// <summary>
        /// Holds the Documents badge count that was cleared when that tab was opened.
        /// HeaderItemTapped sets it from SelectedFileItem before resetting that count to "0".
        /// </summary>
        private int documentCount;
        private ICommand headerItemTappedCommand;
        private CustomDelegateTimerCommand<string> emailItemTappedCommand;
        private ICommand phoneNumberTappedCommandContactTab;
        private ICommand phoneNumberTappedCommandMessageTab;
        private ICommand seeMoreTappedCommand;
        private CustomDelegateTimerCommand<ClosingLocation> closingLocationTappedCommand;
        private CustomDelegateTimerCommand goToPreviousPageCommand;
        private CustomDelegateTimerCommand<Documents> documentMenuTappedCommand;
        private CustomDelegateTimerCommand<Documents> downloadDocumentCommand;
        private CustomDelegateTimerCommand fileCardPowerButtonTappedCommand;
        private FileCardListResponse selectedFile;
        private Command sendCommand;
        private List<MessageContact> msgContactList;
        private string companyName;
        private string msgReceiverName;
        /// <summary>
        /// True shows the contact list on the Messages tab and false shows one conversation. Only
        /// CreateContactIcon sets it to false, after a thread has loaded.
        /// </summary>
        private bool _msgHomePageVisible = true;
        private ICommand messageBackCommand;
        private string imageUrlString;
        /// <summary>
        /// Send-rate counter that starts at 1. SendMessage starts the one-minute timer when it sees
        /// 1, refuses when it is above 10, and otherwise increments it, so at most ten attempts
        /// pass per window. Timer_Elapsed writes 1 back from a timer thread, which is why every
        /// change goes through Interlocked.
        /// </summary>
        private int _sendMsgCount = 1;
        /// <summary>
        /// Rebuilt by each call to ConvertToEmailContacts; the Get*Info helpers append to whichever
        /// list is current.
        /// </summary>
        private List<EmailContactModel> emailContactModels = new List<EmailContactModel>();
        private EmailContactModel newContactMsg;
        /// <summary>
        /// Defaults to true. CreateContactIcon resets it and then copies IsContactActive from the
        /// matching FileMsgs entry. It writes the field directly, so bindings on IsContactActive
        /// get no change notification from that path.
        /// </summary>
        private bool _isContactActive = true;
        /// <summary>
        /// Passed as "IsDocumentEmail" when a single document is emailed from its menu. The
        /// share-page path from the power button passes a literal false instead.
        /// </summary>
        private bool _isDocumentEmail = true;
        private string _noContactsMessage;
        private string _contactName;
        private string _imageString;
        private string _profileImageUrl;
        private bool _isShowContactNameLetters;
        private bool _isCompanyImageAvailable;
        private bool _isDefaultImageAvailable;
        private ObservableCollection<ScrollableHeaderItemModel> _customScrollableHeaderList;
        private bool _isContactNotAvailable;
        private string _currentMessage;
        /// <summary>
        /// The contact whose conversation is open. CreateContactIcon sets it, and SendMessage,
        /// MsgBackButton and RowSelectAction read its EmailId and ConversationId.
        /// </summary>
        private MessageContact _selectedItems;
        /// <summary>
        /// Backing field for FileMsgs: per-recipient conversation summaries (last message, read
        /// flag, conversation id) received through the query. LoadContacts merges these into
        /// MsgContactList.
        /// </summary>
        private ObservableCollection<FileMessages> _allMessageList;
        private ObservableCollection<IndividualMessage> _messages;
        /// <summary>
        /// Measures the one-minute send window. It is started by the first send of a window and
        /// stopped by its own Elapsed handler.
        /// </summary>
        private readonly System.Timers.Timer _timer;
        private string userFullName;

        public FileDetail FileDetailInfo
        {
            get => fileDetailInfo;
            set
            {
                // Equals first compares references and then uses the type's own Equals. When the
                // value is unchanged, the property-changed event is skipped, so bindings do not
                // refresh without need. Every setter below follows the same pattern.
                if (Equals(fileDetailInfo, value))
                {
                    return;
                }

                fileDetailInfo = value;
                RaisePropertyChanged(nameof(FileDetailInfo));
            }
        }

        public FileContacts Contacts
        {
            get => contacts;
            set
            {
                if (Equals(contacts, value))
                {
                    return;
                }

                contacts = value;
                RaisePropertyChanged(nameof(Contacts));
            }
        }

        public List<Tasks> Tasks
        {
            get => tasks;
            set
            {
                if (Equals(tasks, value))
                {
                    return;
                }

                tasks = value;
                RaisePropertyChanged(nameof(Tasks));
            }
        }

        public List<Documents> Documents
        {
            get => documents;
            set
            {
                if (Equals(documents, value))
                {
                    return;
                }

                documents = value;
                RaisePropertyChanged(nameof(Documents));
            }
        }

        public string SelectedTab
        {
            get => selectedTab;
            set
            {
                // Uses an ordinal comparison, so a change only in letter case still counts as a
                // new tab value and raises the notification.
                if (string.Equals(selectedTab, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectedTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
            }
        }

        public List<ContactDetilInformation> ContactDetilInformations
        {
            get => contactDetilInformations;
            set
            {
                if (Equals(contactDetilInformations, value))
                {
                    return;
                }

                contactDetilInformations = value;
                RaisePropertyChanged(nameof(ContactDetilInformations));
            }
        }

        public int ProgressCount
        {
            get => progressCount;
            set
            {
                if (progressCount == value)
                {
                    return;
                }

                progressCount = value;
                RaisePropertyChanged(nameof(ProgressCount));
            }
        }

        public int DocumentCount
        {
            get => documentCount;
            set
            {
                if (documentCount == value)
                {
                    return;
                }

                documentCount = value;
                RaisePropertyChanged(nameof(DocumentCount));
            }
        }

        public ICommand HeaderItemTappedCommand
        {
            get => headerItemTappedCommand;
            set
            {
                if (Equals(headerItemTappedCommand, value))
                {
                    return;
                }

                headerItemTappedCommand = value;
                RaisePropertyChanged(nameof(HeaderItemTappedCommand));
            }
        }

        public CustomDelegateTimerCommand<string> EmailItemTappedCommand
        {
            get => emailItemTappedCommand;
            set
            {
                if (Equals(emailItemTappedCommand, value))
                {
                    return;
                }

                emailItemTappedCommand = value;
                RaisePropertyChanged(nameof(EmailItemTappedCommand));
            }
        }

        public ICommand PhoneNumberTappedCommandContactTab
        {
            get => phoneNumberTappedCommandContactTab;
            set
            {
                if (Equals(phoneNumberTappedCommandContactTab, value))
                {
                    return;
                }

                phoneNumberTappedCommandContactTab = value;
                RaisePropertyChanged(nameof(PhoneNumberTappedCommandContactTab));
            }
        }

        public ICommand PhoneNumberTappedCommandMessageTab
        {
            get => phoneNumberTappedCommandMessageTab;
            // Private setter: only the constructor assigns this command.
            private set
            {
                if (Equals(phoneNumberTappedCommandMessageTab, value))
                {
                    return;
                }

                phoneNumberTappedCommandMessageTab = value;
                RaisePropertyChanged(nameof(PhoneNumberTappedCommandMessageTab));
            }
        }

        public ICommand SeeMoreTappedCommand
        {
            get => seeMoreTappedCommand;
            set
            {
                if (Equals(seeMoreTappedCommand, value))
                {
                    return;
                }

                seeMoreTappedCommand = value;
                RaisePropertyChanged(nameof(SeeMoreTappedCommand));
            }
        }

        public CustomDelegateTimerCommand<ClosingLocation> ClosingLocationTappedCommand
        {
            get => closingLocationTappedCommand;
            set
            {
                if (Equals(closingLocationTappedCommand, value))
                {
                    return;
                }

                closingLocationTappedCommand = value;
                RaisePropertyChanged(nameof(ClosingLocationTappedCommand));
            }
        }

        public CustomDelegateTimerCommand GoToPreviousPageCommand
        {
            get => goToPreviousPageCommand;
            set
            {
                if (Equals(goToPreviousPageCommand, value))
                {
                    return;
                }

                goToPreviousPageCommand = value;
                RaisePropertyChanged(nameof(GoToPreviousPageCommand));
            }
        }

        public CustomDelegateTimerCommand<Documents> DocumentMenuTappedCommand
        {
            get => documentMenuTappedCommand;
            set
            {
                if (Equals(documentMenuTappedCommand, value))
                {
                    return;
                }

                documentMenuTappedCommand = value;
                RaisePropertyChanged(nameof(DocumentMenuTappedCommand));
            }
        }

        public CustomDelegateTimerCommand<Documents> DownloadDocumentCommand
        {
            get => downloadDocumentCommand;
            set
            {
                if (Equals(downloadDocumentCommand, value))
                {
                    return;
                }

                downloadDocumentCommand = value;
                RaisePropertyChanged(nameof(DownloadDocumentCommand));
            }
        }

        public CustomDelegateTimerCommand FileCardPowerButtonTappedCommand
        {
            get => fileCardPowerButtonTappedCommand;
            set
            {
                if (Equals(fileCardPowerButtonTappedCommand, value))
                {
                    return;
                }

                fileCardPowerButtonTappedCommand = value;
                RaisePropertyChanged(nameof(FileCardPowerButtonTappedCommand));
            }
        }

        /// <summary>
        /// Get-only and assigned once in the constructor. Rows of the message contact list run
        /// RowSelectAction through it.
        /// </summary>
        public CustomDelegateTimerCommand<object> ContactSelectedCommand { get; }

        public FileCardListResponse SelectedFile
        {
            get => selectedFile;
            set
            {
                if (Equals(selectedFile, value))
                {
                    return;
                }

                selectedFile = value;
                RaisePropertyChanged(nameof(SelectedFile));
            }
        }

        public Command SendCommand {
            get => sendCommand;
            private set
            {
                if (Equals(sendCommand, value))
                {
                    return;
                }

                sendCommand = value;
                RaisePropertyChanged(nameof(SendCommand));
            }
        }

        public List<MessageContact> MsgContactList {
            get => msgContactList;
            set
            {
                if (Equals(msgContactList, value))
                {
                    return;
                }

                msgContactList = value;
                RaisePropertyChanged(nameof(MsgContactList));
            }
        }

        public string CompanyName {
            get => companyName;
            set
            {
                if (string.Equals(companyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                companyName = value;
                RaisePropertyChanged(nameof(CompanyName));
            }
        }

        public string MsgReceiverName {
            get => msgReceiverName;
            set
            {
                if (string.Equals(msgReceiverName, value, StringComparison.Ordinal))
                {
                    return;
                }

                msgReceiverName = value;
                RaisePropertyChanged(nameof(MsgReceiverName));
            }

        }

        public ICommand MessageBackCommand {
            get => messageBackCommand;
            set
            {
                if (Equals(messageBackCommand, value))
                {
                    return;
                }

                messageBackCommand = value;
                RaisePropertyChanged(nameof(MessageBackCommand));
            }

        }

        public string ImageUrlString
        {
            get => imageUrlString;
            set
            {
                if (string.Equals(imageUrlString, value, StringComparison.Ordinal))
                {
                    return;
                }

                imageUrlString = value;
                RaisePropertyChanged(nameof(ImageUrlString));
            }
        }

        public EmailContactModel NewContactMsg {
            get => newContactMsg;
            set
            {
                if (Equals(newContactMsg, value))
                {
                    return;
                }

                newContactMsg = value;
                RaisePropertyChanged(nameof(NewContactMsg));
            }
        }

        public bool MsgHomePageVisible
        {
            get
            {
                return _msgHomePageVisible;
            }
            set
            {
                if (_msgHomePageVisible == value)
                {
                    return;
                }

                _msgHomePageVisible = value;
                RaisePropertyChanged(nameof(MsgHomePageVisible));
            }
        }
        
        public ObservableCollection<ScrollableHeaderItemModel> CustomScrollableHeaderList
        {
            get => _customScrollableHeaderList;
            set
            {
                if (Equals(_customScrollableHeaderList, value))
                {
                    return;
                }

                _customScrollableHeaderList = value;
                RaisePropertyChanged(nameof(CustomScrollableHeaderList));
            }
        }

        public string NoContactsMessage
        {
            get => _noContactsMessage;
            set
            {
                if (string.Equals(_noContactsMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _noContactsMessage = value;
                RaisePropertyChanged(nameof(NoContactsMessage));
            }
        }

        public bool IsContactActive
        {
            get
            {
                return _isContactActive;
            }
            set
            {
                if (_isContactActive == value)
                {
                    return;
                }

                _isContactActive = value;
                RaisePropertyChanged(nameof(IsContactActive));
            }
        }

        public bool IsDocumentEmail
        {
            get
            {
                return _isDocumentEmail;
            }
            set
            {
                if (_isDocumentEmail == value)
                {
                    return;
                }

                _isDocumentEmail = value;
                RaisePropertyChanged(nameof(IsDocumentEmail));
            }
        }

        public string ContactName
        {
            get => _contactName;
            set
            {
                if (string.Equals(_contactName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _contactName = value;
                RaisePropertyChanged(nameof(ContactName));
            }
        }

        public string ImageString
        {
            get => _imageString;
            set
            {
                if (string.Equals(_imageString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _imageString = value;
                RaisePropertyChanged(nameof(ImageString));
            }
        }

        public string ProfileImageUrl
        {
            get => _profileImageUrl;
            set
            {
                if (string.Equals(_profileImageUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                _profileImageUrl = value;
                RaisePropertyChanged(nameof(ProfileImageUrl));
            }
        }

        public string CurrentMessage
        {
            get => _currentMessage;
            set
            {
                if (string.Equals(_currentMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                _currentMessage = value;
                RaisePropertyChanged(nameof(CurrentMessage));
                // Makes the command check its CanExecute rule again (CurrentMessage not empty), so
                // the send button turns on and off as the user types. The null-conditional covers
                // any setter call made before the constructor has created the command.
                SendCommand?.ChangeCanExecute();
            }
        }

        public bool IsShowContactNameLetters
        {
            get
            {
                return _isShowContactNameLetters;
            }
            set
            {
                if (_isShowContactNameLetters == value)
                {
                    return;
                }

                _isShowContactNameLetters = value;
                RaisePropertyChanged(nameof(IsShowContactNameLetters));
            }
        }

        public bool IsCompanyImageAvailable
        {
            get
            {
                return _isCompanyImageAvailable;
            }
            set
            {
                if (_isCompanyImageAvailable == value)
                {
                    return;
                }

                _isCompanyImageAvailable = value;
                RaisePropertyChanged(nameof(IsCompanyImageAvailable));
            }
        }

        public bool IsDefaultImageAvailable
        {
            get
            {
                return _isDefaultImageAvailable;
            }
            set
            {
                if (_isDefaultImageAvailable == value)
                {
                    return;
                }

                _isDefaultImageAvailable = value;
                RaisePropertyChanged(nameof(IsDefaultImageAvailable));
            }
        }

        public ObservableCollection<IndividualMessage> Messages
        {
            get => _messages;
            set
            {
                if (Equals(_messages, value))
                {
                    return;
                }

                _messages = value;
                RaisePropertyChanged(nameof(Messages));
            }
        }

        public ObservableCollection<FileMessages> FileMsgs
        {
            get => _allMessageList;
            set
            {
                // Compares through the getter, which returns the same backing field, so this
                // behaves like the other setters.
                if (Equals(FileMsgs, value))
                {
                    return;
                }

                _allMessageList = value;
                RaisePropertyChanged(nameof(FileMsgs));
            }
        }

        public bool IsContactNotAvailable
        {
            get
            {
                return _isContactNotAvailable;
            }
            set
            {
                if (_isContactNotAvailable == value)
                {
                    return;
                }

                _isContactNotAvailable = value;
                RaisePropertyChanged(nameof(IsContactNotAvailable));
            }
        }

        public string UserFullName {
            get => userFullName;
            set
            {
                if (string.Equals(userFullName, value, StringComparison.Ordinal))
                {
                    return;
                }

                userFullName = value;
                RaisePropertyChanged(nameof(UserFullName));
            }
        }

        /// <summary>
        /// Creates every command. Most use CustomDelegateTimerCommand, and their CanExecute lambdas
        /// return true except where a rule is noted below.
        /// </summary>
        public FileCardOutputPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            try
            {
                // Created with no interval or handler. SendMessage configures and starts it on the
                // first send of each window.
                _timer = new System.Timers.Timer();
                // Default image base taken from settings. Non-sample cards replace it with the
                // "ImageUrlString" query value.
                ImageUrlString = appSettings.ApiEndpointUser;
                // Starts as an empty response so the power-button flow can set IsSelected on it
                // even when the query carries no "SelectedFile".
                SelectedFile = new FileCardListResponse();
                GoToPreviousPageCommand = new CustomDelegateTimerCommand(async () => await GoToPreviousPageTapped(), () => { return true; });
                HeaderItemTappedCommand = new Command(HeaderItemTapped, item => true);
                DocumentMenuTappedCommand = new CustomDelegateTimerCommand<Documents>(DocumentMenuTapped, item => true);
                DownloadDocumentCommand = new CustomDelegateTimerCommand<Documents>(DownloadandOpenDocument, item => true);
                // Cannot execute without a location, so ClosingLocationTappedAsync never gets a
                // null address through this command.
                ClosingLocationTappedCommand = new CustomDelegateTimerCommand<ClosingLocation>(ClosingLocationTappedAsync, item => item != null);
                EmailItemTappedCommand = new CustomDelegateTimerCommand<string>(EmailItemTapped, item => true);
                // Only enabled for a non-null string that contains no letters. Digits, spaces,
                // dashes, plus signs and parentheses pass, while a text label such as "Call
                // office" turns the command off.
                PhoneNumberTappedCommandContactTab = new Command<string>(PhoneNumberTappedContactTab, item => item != null && !item.ToCharArray().ToList().Exists(char.IsLetter));
                PhoneNumberTappedCommandMessageTab = new Command(PhoneNumberTappedMessageTab);
                FileCardPowerButtonTappedCommand = new CustomDelegateTimerCommand(FileCardPowerButtonTapped, () => { return true; });
                ContactSelectedCommand = new CustomDelegateTimerCommand<object>(RowSelectAction, item => true);
                // CanExecute allows any non-empty text. SendMessage separately requires more than
                // one non-whitespace character before it actually sends.
                SendCommand = new Command(async () => await SendMessage(), () => { return !string.IsNullOrEmpty(CurrentMessage); });
                MessageBackCommand = new Command(MsgBackButton);
                SeeMoreTappedCommand = new Command<object>(NavigateToPopup);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the full text of a message bubble in a popup. An argument that is not an
        /// IndividualMessage results in a null text being passed to the popup.
        /// </summary>
        private async void NavigateToPopup(object obj)
        {
            try
            {
                if (obj == null)
                {
                    return;
                }

                IndividualMessage message = obj as IndividualMessage;
                string messageBad = message?.MessageText;
                await AppPopupInputService.ShowFullMessage(messageBad);
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Must run after ApplyQueryAttributes, because it reads Documents, Tasks, Contacts and
        /// FileMsgs that the query supplied. It is async void, so callers cannot await it, and its
        /// exceptions are not caught here.
        /// </summary>
        public async void OnPageLoad()
        {
            CurrentMessage = string.Empty;
            AppLogger.SetScreenAndClassName("Filecard Output Screen", "FileCardOutputPageViewModel");
            // Gives each document a zero-based AutomationId in list order. Three documents become
            // "0", "1" and "2". Tasks below are numbered independently, also starting at "0".
            if (Documents != null && Documents.Count > 0)
            {
                int docId = 0;
                foreach (Documents doc in Documents)
                {
                    doc.AutomationId = docId.ToString();
                    docId++;
                }
            }

            if (Tasks != null && Tasks.Count > 0)
            {
                int taskId = 0;
                foreach (Tasks task in Tasks)
                {
                    task.AutomationId = taskId.ToString();
                    taskId++;
                }
            }

            // The rating popup is awaited before contacts load, so the message contact list is
            // filled only after that popup call returns.
            await ShowAppRatingPopup("Show App Rating Popup From FileCardPage");
            await LoadContacts();
        }

        /// <summary>
        /// Receives the tapped header's text. It selects the matching header, deselects all others
        /// and clears any badge on the tapped one.
        /// </summary>
        private void HeaderItemTapped(object sender)
        {
            // Tapping Messages always returns the tab to the contact list, even when a
            // conversation was open.
            if (sender.ToString() == "Messages")
            {
                MsgHomePageVisible = true;
            }

            HideSoftKeyBoard();
            foreach (ScrollableHeaderItemModel scrollableHeader in CustomScrollableHeaderList)
            {
                if (scrollableHeader.Header != sender.ToString())
                {
                    scrollableHeader.IsSelected = false;
                }
                else
                {
                    // Only a tapped header that still shows a badge reaches the server update.
                    // Documents and Progress also move their counts here. A Messages badge is not
                    // changed here; RowSelectAction reduces it per conversation.
                    if (scrollableHeader.BadgeCount != null)
                    {
                        if (scrollableHeader.Header == "Documents")
                        {
                            // Moves the file's unread document count into DocumentCount and
                            // removes it from the app-wide total. For example, a total of 7 with
                            // "3" documents leaves DocumentCount 3 and UpdatedTotalBadgeCount 4,
                            // and App.BadgeCount becomes 4 further down. Convert.ToInt32 treats a
                            // null string as 0 but throws on non-numeric text.
                            DocumentCount = Convert.ToInt32(SelectedFileItem.DocumentCount);
                            UpdatedTotalBadgeCount -= DocumentCount;
                            SelectedFileItem.DocumentCount = "0";
                            scrollableHeader.BadgeCount = null;
                        }
                        else if (scrollableHeader.Header == "Progress")
                        {
                            ProgressCount = Convert.ToInt32(SelectedFileItem.ProgressCount);
                            UpdatedTotalBadgeCount -= ProgressCount;
                            SelectedFileItem.ProgressCount = "0";
                            scrollableHeader.BadgeCount = null;
                        }

                        // Runs the last-viewed update in the background without awaiting it, so
                        // the tab switch does not wait for the network. A response whose
                        // isMatchingCode is false is only recorded as a tracking event.
                        Task.Run(async () =>
                        {
                            ServiceResponse<(bool isMatchingCode, string errorMessage)> apiResponse = await _services.FileService.UpdateLastViewedDateTime(FileDetailInfo.FileNumber, scrollableHeader.Header, SelectedFileItem.FileDetailViewedTime, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);
                            if (!apiResponse.Data.isMatchingCode)
                            {
                                TrackEventDetails("update_badge", "Failure in updating badge", "user_id", _services.AppCache.State.UserInfo.UserId);
                            }
                        });
                    }

                    // Builds the tracking event name from the header text: lowercase with spaces
                    // removed, so "Progress" gives "progress_tab".
                    string pageName = sender.ToString().ToLower().Replace(" ", "");
                    TrackEventDetails($"{pageName}_tab", $"Redirected to {sender.ToString()} tab page", "file_number", FileDetailInfo.FileNumber);
                    scrollableHeader.IsSelected = true;
                    SelectedTab = scrollableHeader.Header;
                    // Runs for every tapped header, so the app badge is re-synced to
                    // UpdatedTotalBadgeCount even when no count changed.
                    App.BadgeCount = UpdatedTotalBadgeCount;
                }
            }
        }

        /// <summary>
        /// Opens the device mail composer addressed to the tapped email. Sample cards do nothing.
        /// The tap is tracked before validation, but only an address that passes IsValidEmail opens
        /// the composer.
        /// </summary>
        private async Task EmailItemTapped(object sender)
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    string emailAddress = sender.ToString();
                    bool validEmail = ValidationHelpers.IsValidEmail(emailAddress.Trim());
                    TrackEventDetails("email_hyperlink", "Redirected to email app", "email_id", emailAddress);
                    if (validEmail)
                    {
                        EmailMessage emailMessage = new EmailMessage(string.Empty, string.Empty, emailAddress);
                        await Email.Default.ComposeAsync(emailMessage);
                    }
                }
            }
            catch (FeatureNotSupportedException)
            {
                AppErrorService.AddError("Mailbox not supported", ErrorAction.None, ErrorSeverity.Informational);
                await AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                // The check looks for the type name anywhere in the exception text, including
                // inner exceptions. Only on iOS does it fall back to an empty composer with no
                // recipient.
                if (ex.ToString().Contains("System.UriFormatException") && DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    EmailMessage emailMessage = new EmailMessage(string.Empty, string.Empty, string.Empty);
                    await Email.Default.ComposeAsync(emailMessage);
                }
                else
                {
                    HandleUIError(ex, true, ErrorAction.Render);
                }
            }
        }

        /// <summary>
        /// The Messages-tab dialer always calls the office phone from FileDetailInfo, whatever was
        /// tapped.
        /// </summary>
        private void PhoneNumberTappedMessageTab()
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    TrackEventDetails("phone_number_hyperlink", "Redirected to phone dialer", "phone_number", FileDetailInfo.OfficePhone);
                    PhoneDialer.Open(FileDetailInfo.OfficePhone);
                }
            }
            catch (FeatureNotSupportedException)
            {
                AppErrorService.AddError("Phone Dialer is not supported on this device.", ErrorAction.None, ErrorSeverity.Informational);
                AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Dials the tapped number from the contact tab. The command's CanExecute has already
        /// rejected null values and values that contain letters.
        /// </summary>
        private void PhoneNumberTappedContactTab(string sender)
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    TrackEventDetails("phone_number_hyperlink", "Redirected to phone dialer", "phone_number", sender);
                    PhoneDialer.Open(sender);
                }
            }
            catch (FeatureNotSupportedException)
            {
                AppErrorService.AddError("Phone Dialer is not supported on this device.", ErrorAction.None, ErrorSeverity.Informational);
                AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Rebuilds ContactDetilInformations in display order: office, escrow/closing officer,
        /// processor, sales rep, listing agent, selling agent, then one group per seller and one
        /// per buyer. Each group goes through AddContactInformation, which drops groups that have
        /// no data. It needs Contacts and FileDetailInfo to be set first, so ApplyQueryAttributes
        /// calls it after assigning both.
        /// </summary>
        internal void CreateContactDetailInformations()
        {
            try
            {
                ContactOnFile contactOnFileDetails = Contacts.ContactOnFileDetails;
                BuyerSeller buyerSellerDetails = Contacts.BuyerSellerDetails;
                List<Seller> sellerInfo = buyerSellerDetails.SellerInfo;
                List<Buyer> buyerInfo = buyerSellerDetails.BuyerInfo;

                // A fresh list on every call, so calling this again never leaves groups from an
                // earlier file.
                ContactDetilInformations = new List<ContactDetilInformation>();
                // The office group always holds exactly one entry, built from the file's office
                // phone and email with no name. It is kept only if one of those two values is
                // non-empty.
                var office = new ContactDetilInformation
                {
                    Category = "NEED ASSISTANCE? CONTACT OUR OFFICE",
                    IsGroup = false,
                    NameVisibility = false,
                    ContactInformation = new List<ContactInformation>()
                    {
                        new ContactInformation() { PhoneNumber = FileDetailInfo.OfficePhone, Email = FileDetailInfo.OfficeEmail }
                    }
                };
                AddContactInformation(office);

                var escrowOfficerlist = new ContactDetilInformation()
                {
                    Category = "ESCROW/CLOSING OFFICER",
                    IsGroup = false,
                    NameVisibility = false,
                    ContactInformation = contactOnFileDetails.ClosingOfficerInfo?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                };
                AddContactInformation(escrowOfficerlist);

                var processorlist = new ContactDetilInformation()
                {
                    Category = "PROCESSOR",
                    IsGroup = false,
                    NameVisibility = false,
                    ContactInformation = contactOnFileDetails.ProcessorInfo?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                };
                AddContactInformation(processorlist);

                // IsGroup is false for the office, officer and processor groups and true for sales
                // rep, agent, seller and buyer groups.
                var salesReplist = new ContactDetilInformation()
                {
                    Category = "SALES REP",
                    IsGroup = true,
                    NameVisibility = false,
                    ContactInformation = contactOnFileDetails.MarketingRepInfo?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                };
                AddContactInformation(salesReplist);

                var listingAgentlist = new ContactDetilInformation()
                {
                    Category = "LISTING AGENT",
                    IsGroup = true,
                    NameVisibility = false,
                    ContactInformation = contactOnFileDetails.ListingAgentInfo?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                };
                AddContactInformation(listingAgentlist);

                var sellingAgentlist = new ContactDetilInformation()
                {
                    Category = "SELLING AGENT",
                    IsGroup = true,
                    NameVisibility = false,
                    ContactInformation = contactOnFileDetails.SellingAgentInfo?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                };
                AddContactInformation(sellingAgentlist);

                sellerInfo.ForEach(seller =>
                {
                    var sellerDetail = new ContactDetilInformation()
                    {
                        Category = "SELLER",
                        PartnershipName = seller.Name,
                        NameVisibility = seller.Type != "Individual" && seller.Type != string.Empty,
                        IsGroup = true,
                        ContactInformation = seller.Data?.OrderBy(data => data.Sequence)?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                    };
                    AddContactInformation(sellerDetail);
                });

                buyerInfo.ForEach(buyer =>
                {
                    var buyerDetail = new ContactDetilInformation()
                    {
                        Category = "BUYER",
                        PartnershipName = buyer.Name,
                        NameVisibility = buyer.Type != "Individual" && buyer.Type != string.Empty,
                        IsGroup = true,
                        ContactInformation = buyer.Data?.OrderBy(data => data.Sequence)?.Select(data => new ContactInformation() { Name = data.Name, PhoneNumber = data.ContactNumber, Email = data.Email })?.ToList(),
                    };
                    AddContactInformation(buyerDetail);
                });
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Appends a group when at least one entry has a name, phone or email, or when it has a
        /// partnership name. A seller or buyer with a name but no contact details is therefore
        /// still listed.
        /// </summary>
        private void AddContactInformation(ContactDetilInformation contact)
        {
            if (CheckContactInfoDataValuesNullorEmpty(contact.ContactInformation) || !string.IsNullOrEmpty(contact.PartnershipName))
            {
                ContactDetilInformations.Add(contact);
            }

            // Renumbers every group on each call, so AutomationIds always match the current
            // positions. If the officer group is skipped, the office and processor groups get "0"
            // and "1".
            if (ContactDetilInformations.Count > 0)
            {
                int contactId = 0;
                foreach (ContactDetilInformation contactDetils in ContactDetilInformations)
                {
                    contactDetils.AutomationId = contactId.ToString();
                    contactId++;
                }
            }
        }

        /// <summary>
        /// Despite its name, returns true when at least one entry has a non-empty name, phone or
        /// email. It returns false for an empty list or one where every entry is blank.
        /// </summary>
        private static bool CheckContactInfoDataValuesNullorEmpty(List<ContactInformation> contactData)
        {
            if (contactData.Exists(data => !string.IsNullOrEmpty(data.Name) || !string.IsNullOrEmpty(data.PhoneNumber) || !string.IsNullOrEmpty(data.Email)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the Messages tab to the contact list before leaving, so the next visit does not
        /// open inside an old conversation. The keyboard and navigation calls run on the main
        /// thread.
        /// </summary>
        private async Task GoToPreviousPageTapped()
        {
            MsgHomePageVisible = true;
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                HideSoftKeyBoard();
                await AppNavigationService.GoToRootAsync(true);
            });
        }

        /// <summary>
        /// Shows the document option popup for one document and passes the chosen option's text to
        /// FetchMoreChoice. A "Close" string result stops here, and any other result is expected to
        /// be an Item.
        /// </summary>
        private async Task DocumentMenuTapped(Documents document)
        {
            if (document != null)
            {
                List<object> moreList = PopUpHelper.GetDocumentMenuOptionList();
                var selectedOption = new object();
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // The popup result is captured by the lambda and read only after the
                    // main-thread call has completed.
                    selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, moreList);
                });

                if (selectedOption is string value && value.Equals("Close"))
                {
                    return;
                }

                Item selectedItem = selectedOption as Item;
                await FetchMoreChoice(selectedItem.Text, document);
            }
        }

        /// <summary>
        /// Opens the closing location in a maps app. iOS goes through OpenMaps, which offers a
        /// choice of installed apps; other platforms use the MAUI Map API. Sample cards do nothing,
        /// and the event is tracked only after the maps call returns.
        /// </summary>
        private async Task ClosingLocationTappedAsync(ClosingLocation locationAddress)
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    var place = new Placemark
                    {
                        Thoroughfare = locationAddress.Address1,
                        Locality = locationAddress.City,
                        AdminArea = locationAddress.State,
                        PostalCode = locationAddress.Zip
                    };
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await OpenMaps(place);
                        }
                        else
                        {
                            await Microsoft.Maui.ApplicationModel.Map.Default.OpenAsync(place);
                        }
                    });
                    TrackEventDetails("closing_location_hyperlink", "Redirected to maps");
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// When GetInstalledApps finds any apps, shows them in an action sheet and launches the
        /// chosen app's URL. Cancel or an empty choice does nothing. With no apps found, it
        /// launches the built-in maps scheme with the address URL-escaped.
        /// </summary>
        private static async Task OpenMaps(Placemark place)
        {
            Dictionary<string, string> installedApps = await GetInstalledApps(place);

            if (installedApps.Count > 0)
            {
                string result = await Application.Current.MainPage.DisplayActionSheet("Choose Application", "Cancel", null, installedApps.Keys.ToArray());
                if (!string.IsNullOrEmpty(result) && result != "Cancel")
                {
                    await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(installedApps[result] ?? string.Empty);
                }
            }
            else
            {
                // Joins the parts with spaces and trims the ends. Empty parts leave inner double
                // spaces, which are escaped as well.
                string address = $"{place.Thoroughfare} {place.Locality} {place.AdminArea} {place.PostalCode}".Trim();
                string encodedAddress = Uri.EscapeDataString(address);
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync("maps://?q=" + encodedAddress);
            }
        }

        /// <summary>
        /// Builds the display-name to URL map for the iOS chooser. The address is geocoded first
        /// only because the Waze URL uses coordinates; with no geocoding result they stay 0,0.
        /// </summary>
        private static async Task<Dictionary<string, string>> GetInstalledApps(Placemark place)
        {
            string address = $"{place.Thoroughfare} {place.Locality} {place.AdminArea} {place.PostalCode}".Trim();
            double latitude = 0.0;
            double longitude = 0.0;

            IEnumerable<Location> result = await Geocoding.GetLocationsAsync(address);

            if (result is not null)
            {
                Location location = result.FirstOrDefault();
                if (location != null)
                {
                    latitude = location.Latitude;
                    longitude = location.Longitude;
                }
            }

            var installedApps = new Dictionary<string, string>();

            bool googleMapsIsAvailable = await Microsoft.Maui.ApplicationModel.Launcher.CanOpenAsync("comgooglemaps://");
            if (googleMapsIsAvailable)
            {
                installedApps.Add("Google Maps", "comgooglemaps://?q=" + address);
            }

            bool wazeIsAvailable = await Microsoft.Maui.ApplicationModel.Launcher.CanOpenAsync("waze://");
            if (wazeIsAvailable)
            {
                installedApps.Add("Waze", $"waze://?q={latitude},{longitude}");
            }

            // The built-in maps entry is added only when another app was found. If nothing else is
            // installed, the map stays empty and OpenMaps launches directly without a chooser.
            if (installedApps.Count > 0)
            {
                installedApps.Add("Apple Maps", "maps://?q=" + address);
            }

            // Moves the built-in maps entry to the front. With both other apps installed, [Google
            // Maps, Waze, Apple Maps] becomes [Apple Maps, Google Maps, Waze], and the dictionary
            // is rebuilt in that order.
            var list = installedApps.ToList();
            int index = list.FindIndex(x => x.Key == "Apple Maps");
            if (index != -1)
            {
                var keyValuePair = list[index];
                list.RemoveAt(index);
                list.Insert(0, keyValuePair);
            }

            return list.ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Handles the chosen document menu option. Sample cards do nothing. The event name is the
        /// option text in lowercase, such as "document_menu_email". Only "Email" and "Download"
        /// act; any other option is only tracked.
        /// </summary>
        private async Task FetchMoreChoice(string moreChoiceName, Documents document)
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    var eventName = "document_menu_" + moreChoiceName.ToLower();
                    TrackEventDetails(eventName, $"Redirected to {moreChoiceName} page");
                    switch (moreChoiceName)
                    {
                        case "Email":
                            {
                                // The address is formatted as "Address1, City, State Zip". The
                                // contact list is rebuilt by ConvertToEmailContacts on each call.
                                var navigationParameter = new Dictionary<string, object>()
                                {
                                    { "IsDocumentEmail", IsDocumentEmail },
                                    { "DocumentUrl", document.DocumentUrl },
                                    { "PropertyAddress", FileDetailInfo.PropertyAddress.PropertyAddress1 + ", " + FileDetailInfo.PropertyAddress.PropertyCity + ", " + FileDetailInfo.PropertyAddress.PropertyState + " " + FileDetailInfo.PropertyAddress.PropertyZip },
                                    { "FileContactList", ConvertToEmailContacts(Contacts) }
                                };
                                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                                {
                                    await AppNavigationService.NavigateToAsync("FileCardSharePage", navigationParameter, true);
                                });
                                return;
                            }

                        case "Download":
                            await DownloadDocument(document.DocumentUrl);
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Hands the URL to the platform launcher, which opens it in another app. A URL that new
        /// Uri cannot parse throws here and goes to HandleUIError.
        /// </summary>
        private async Task DownloadDocument(string documentUrl)
        {
            try
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(documentUrl));
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Downloads one document and opens it in place. Sample cards do nothing. The spinner is
        /// shown before the download and closed on each outcome path.
        /// </summary>
        private async Task DownloadandOpenDocument(Documents document)
        {
            try
            {
                if (!FileDetailInfo.SampleFileCard)
                {
                    AppSpinner.ShowLoading(false);
                    // Replaces each character that is not allowed in file names (\ / : * ? " < >
                    // |) with an underscore, so "Deed 1/2.pdf" becomes "Deed 1_2.pdf". The 100 ms
                    // timeout stops a slow match from blocking the tap.
                    var regex = new Regex(@"[\\/:*?""<>|]", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    string documentName = regex.Replace(document.DocumentName, "_");
                    var downloadStatus = new DownloadServiceDroid();
                    string location = await downloadStatus.DownloadDocument(documentName, document.DocumentUrl);
                    // A null location means the download failed. The spinner is hidden and an
                    // informational error is shown instead of opening anything.
                    if (location != null)
                    {
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppSpinner.CloseLoading();
                            // Opens the saved path but passes the original, unsanitised document
                            // name.
                            await downloadStatus.OpenDocument(location, document.DocumentName);
                            TrackEventDetails("view_document", "Redirected to view document");
                        });
                    }
                    else
                    {
                        AppSpinner.HideLoading();
                        AppErrorService.AddError("Document unavailable, please try again later.", ErrorAction.Render, ErrorSeverity.Informational, "view_document");
                        await AppErrorService.ProcessErrors();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Shows the file card power menu. The bool argument is true when the file has no SharedBy
        /// value, and PopUpHelper builds the option list from it. "Share Progress and Documents"
        /// goes to NavigateToFileCardSharePage, and every other option opens AddTeamMatePage for
        /// this file.
        /// </summary>
        private async Task FileCardPowerButtonTapped()
        {
            List<object> inviteMenuList = PopUpHelper.GetFileCardOutputMenuOptionList((string.IsNullOrEmpty(FileDetailInfo.SharedBy)));
            var selectedOption = new object();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                selectedOption = await AppPopupInputService.ShowInputSelectionPopup(string.Empty, inviteMenuList);
            });
            if (selectedOption is string value && value.Equals("Close"))
            {
                return;
            }

            Item selectedItem = selectedOption as Item;
            if (selectedItem.Text.Equals("Share Progress and Documents"))
            {
                await NavigateToFileCardSharePage();
            }
            else
            {
                // The sample-card check happens only after the menu has been shown, so sample
                // cards still see the menu but no option leads anywhere.
                if (FileDetailInfo.SampleFileCard)
                {
                    return;
                }
               
                AppSpinner.ShowLoading(false);
                // Marks this file as already selected, and it is passed as "SelectedFile" below,
                // so the team-mate page starts at step II with this one file preselected and a
                // property count of 1.
                SelectedFile.IsSelected = true;
                Dictionary<string, object> navigationParameter = new Dictionary<string, object>();
                navigationParameter = new Dictionary<string, object>()
                    {
                        { "StepCurrentView", "StepII"},
                        { "NextButtonEnabled", false },
                        { "ButtonText", "NEXT (CONFIRM SELECTIONS)" },
                        { "FileChecked", true },
                        { "FullChecked", false },
                        { "StepI_StackVisible", false },
                        { "StepII_StackVisible", true },
                        { "StepIII_StackVisible", false },
                        { "StackVisibility", true },
                        { "ContactCount", 0 },
                        { "InviteContactList", new List<InviteContact>() },
                        { "EnterContactDetailsVisible", false },
                        { "CreateTeamMateButtonEnabled", true},
                        { "ContactsListVisible", true },
                        { "CreateTeamMateColor", (Color)Application.Current.Resources["backgroundColor"] },
                        { "CollectionViewHeight", 0 },
                        { "SelectedFile", SelectedFile },
                        { "PropertyCount", 1 }
                    };
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.NavigateToAsync("AddTeamMatePage", navigationParameter, true);
                });
                // Hidden only after navigation completes. An exception from the navigation leaves
                // this method before the spinner is hidden.
                AppSpinner.HideLoading();
            }
        }

        /// <summary>
        /// Opens the share page with all documents and tasks. Sample cards do nothing. When the
        /// file has neither documents nor tasks, an alert is shown instead.
        /// </summary>
        private async Task NavigateToFileCardSharePage()
        {
            try
            {
                if (FileDetailInfo.SampleFileCard)
                {
                    return;
                }

                AppSpinner.ShowLoading(false);
                if (Documents?.Count > 0 || Tasks?.Count > 0)
                {
                    var navigationParameter = new Dictionary<string, object>()
                    {
                        { "Documents", ConvertToDocInfo(Documents) },
                        { "AttachDocuments", new ObservableCollection<DocInfo>() },
                        { "Tasks", Tasks},
                        { "IsDocumentEmail", false },
                        { "PropertyAddress", FileDetailInfo.PropertyAddress.PropertyAddress1 + ", " + FileDetailInfo.PropertyAddress.PropertyCity + ", " + FileDetailInfo.PropertyAddress.PropertyState + " " + FileDetailInfo.PropertyAddress.PropertyZip },
                        { "FileContactList", ConvertToEmailContacts(Contacts) }
                    };
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("FileCardSharePage", navigationParameter, true);
                    });

                    TrackEventDetails("file_card", "Redirected to file card page", "file_number", FileDetailInfo.FileNumber);
                }
                else
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "No progress or documents available to share for this file.", "OK", null, true);
                    });
                }

                AppSpinner.HideLoading();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }

        /// <summary>
        /// Copies only the name and URL of each document, keeping list order. A null list throws.
        /// </summary>
        private static List<DocInfo> ConvertToDocInfo(List<Documents> documents)
        {
            var docInfos = new List<DocInfo>();
            foreach (Documents document in documents)
            {
                docInfos.Add(new DocInfo() { Name = document.DocumentName, DocumentUrl = document.DocumentUrl });
            }

            return docInfos;
        }

        /// <summary>
        /// Hides the on-screen keyboard on Android only; other platforms do nothing. Errors are
        /// queued as dismissable informational errors but not processed here.
        /// </summary>
        private static void HideSoftKeyBoard()
        {
            try
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    var keyboardService = new KeyboardViewRenderer();
                    keyboardService.HideKeyboard();
                }
            }
            catch (Exception ex)
            {
                AppErrorService.AddError(ex.ToString(), ErrorAction.Dismiss, ErrorSeverity.Informational);
            }
        }

        /// <summary>
        /// Leaves an open conversation and returns to the contact list. It clears the draft and
        /// recipient, marks the selected contact as read and, when the thread had messages, flags
        /// that contact as having a last message. MsgContactList is not sorted again here, so the
        /// order stays as set by LoadContacts.
        /// </summary>
        private void MsgBackButton()
        {
            HideSoftKeyBoard();
            NewContactMsg = null;
            MsgReceiverName = string.Empty;
            CurrentMessage = string.Empty;
            MsgContactList.Find(x => x.EmailId == _selectedItems.EmailId).IsRead = true;
            if (Messages?.Count > 0)
            {
                MsgContactList.Find(x => x.EmailId == _selectedItems.EmailId).IsLastMessageAvailable = true;
            }

            Messages = new ObservableCollection<IndividualMessage>();
            MsgHomePageVisible = true;
        }

        // Commands added for Messages
        private async Task SendMessage()
        {
            // The first send of a window sets a 60,000 ms (one minute) interval and starts the
            // timer. Removing the handler before adding it keeps Timer_Elapsed attached only once
            // across windows.
            if (_sendMsgCount == 1)
            {
                _timer.Interval = 60000;
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }

            // Counter values 1 through 10 pass and 11 is refused until Timer_Elapsed resets it,
            // which allows ten attempts per minute. The counter rises before the text check, so a
            // one-character attempt also uses a slot.
            if (_sendMsgCount > 10)
            {
                return;
            }

            System.Threading.Interlocked.Increment(ref _sendMsgCount);
            // Needs at least one non-whitespace character and a total length of 2 or more. A
            // single-character message is not sent and stays in the box.
            if (!string.IsNullOrWhiteSpace(CurrentMessage) && CurrentMessage.Length > 1)
            {
                try
                {
                    var reqBody = new SaveMsgReqBody
                    {
                        OrderRefNum = FileDetailInfo.FileNumber,
                        PropertyAddress = FileDetailInfo.PropertyAddress.PropertyAddress1 + ", " + FileDetailInfo.PropertyAddress.PropertyCity + ", " + FileDetailInfo.PropertyAddress.PropertyState + " " + FileDetailInfo.PropertyAddress.PropertyZip,
                        OrderStatus = FileDetailInfo.OrdStatus,
                        AgentTypeId = FileDetailInfo.RequestorTypeValue,
                        MobileNumber = _services.AppCache.State.UserInfo.Phone,
                        RecipientEmail = _selectedItems?.EmailId,
                        MessageText = CurrentMessage,
                        IsSent = true,
                        IsRead = true,
                        MessageFrom = "Mobile",
                        ContactName = _selectedItems?.Name,
                        AgentName = _services.AppCache.State.UserInfo.FullName,
                        InvitationId = FileDetailInfo.InvitationId
                    };
                    // The message is shown before the server call and is not removed if the call
                    // fails. The first message creates a new collection so the binding gets a
                    // property change; later ones go to index 0, keeping the newest message first.
                    if (Messages == null || Messages.Count == 0)
                    {
                        Messages = new ObservableCollection<IndividualMessage>
                        {
                            new()
                            {
                                IsSent = true,
                                MessageText = CurrentMessage,
                                CreatedDateTime = DateTime.Now
                            }
                        };
                        Messages = new ObservableCollection<IndividualMessage>(Messages.OrderByDescending(x => x.CreatedDateTime).ToList());
                    }
                    else
                    {
                        Messages.Insert(0, new IndividualMessage
                        {
                            IsSent = true,
                            MessageText = CurrentMessage,
                            CreatedDateTime = DateTime.Now
                        });
                    }

                    // Updates the contact-list preview for the open contact (last text, read flag,
                    // time) right away, ahead of the server response.
                    MsgContactList.Where(x => x.EmailId == _selectedItems?.EmailId).ToList().ForEach(a =>
                    {
                        a.LastMessage = CurrentMessage;
                        a.IsRead = true;
                        a.MessageDatetime = DateTime.Now;
                    });
                    ServiceResponse<(SaveMessageResponse response, Error errors)> apiResponse = await _services.FileService.SaveFileMessage(reqBody, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo, _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType);
                    // An expired token clears the saved login and biometric details and sends the
                    // user to the dashboard with IsExpired set. Other error responses get no
                    // handling here.
                    if (apiResponse.ErrorMessage == "TokenExpired")
                    {
                        await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false, null);
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.GoToAsync<DashBoardPageViewModel>("//roottab/dashboard/dashboardpage", vm => vm.IsExpired = true, animate: true);
                        });
                    }

                    // Clears the draft after any completed call, which also turns SendCommand off
                    // through the CurrentMessage setter.
                    CurrentMessage = string.Empty;
                }
                catch (Exception ex)
                {
                    HandleUIError(ex, true, ErrorAction.Render);
                }
            }
        }

        /// <summary>
        /// Ends the window: the timer is stopped so it fires once, and the counter goes back to 1
        /// so the next send starts a new window. This runs on a timer thread, hence
        /// Interlocked.Exchange.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            System.Threading.Interlocked.Exchange(ref _sendMsgCount, 1);
        }

        /// <summary>
        /// Builds the message contact list from the file's closing officers, processors and sales
        /// reps, then merges conversation summaries from FileMsgs by matching email. The work is
        /// synchronous and the method returns a completed task. Errors go to HandleUIError.
        /// </summary>
        private Task LoadContacts()
        {
            try
            {
                MsgContactList = GetContactsFromFilecard(Contacts);
                // With no messageable file contacts it shows the no-contacts text and returns
                // before FileMsgs is merged, so existing conversations are not listed either.
                if (MsgContactList?.Count == 0)
                {
                    IsContactNotAvailable = true;
                    NoContactsMessage = "No contacts available please contact your Title/Escrow company for assistance at ";
                    return Task.CompletedTask;
                }

                IsContactNotAvailable = false;
                if (FileMsgs?.Count > 0)
                {
                    MsgContactList?.ForEach(item =>
                    {
                        // Only the first summary with a matching recipient email is used for each
                        // contact.
                        FileMessages itemFound = FileMsgs.FirstOrDefault(a => a.RecipientEmail == item.EmailId);
                        if (itemFound != null)
                        {
                            item.ConversationId = itemFound.ConversationId;
                            item.IsRead = itemFound.IsRead;
                            item.LastMessage = itemFound.LastMessage;
                            item.MessageDatetime = itemFound.MessageDateTime;
                            item.IsLastMessageAvailable = true;
                        }
                    });
                    FileMsgs.ForEach(item =>
                    {
                        MessageContact msgContactFound = MsgContactList.Find(a => a.EmailId == item.RecipientEmail);
                        if (msgContactFound == null)
                        {
                            // A conversation whose recipient is not a file contact is added with
                            // no Role. The name is split on single spaces, so a three-word name
                            // keeps only its first two words as FirstName and SecondName.
                            MsgContactList.Add(
                            new MessageContact()
                            {
                                MessageDatetime = item.MessageDateTime,
                                LastMessage = item.LastMessage,
                                Name = item.RecipientName,
                                FirstName = item.RecipientName?.Split(' ')[0],
                                SecondName = item.RecipientName?.Split(' ').Length > 1 ? item.RecipientName?.Split(' ')[1] : "",
                                EmailId = item.RecipientEmail,
                                ConversationId = item.ConversationId
                            }
                            );
                        }
                    });
                }

                // Sorts by Role, then by IsLastMessageAvailable descending. LINQ ordering is
                // stable, so contacts with a conversation come first and each group stays in role
                // order; contacts with a null Role sort ahead of the others in their group.
                MsgContactList = new List<MessageContact>(MsgContactList.OrderBy(y => y.Role).ToList());
                MsgContactList = new List<MessageContact>(MsgContactList.OrderByDescending(x => x.IsLastMessageAvailable).ToList());
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the conversation for a tapped contact. Sample cards do nothing. The work is queued
        /// on the main thread without being awaited, so the command finishes at once while the
        /// thread loads.
        /// </summary>
        private Task RowSelectAction(object selectedItem)
        {
            if (FileDetailInfo.SampleFileCard)
            {
                return Task.CompletedTask;
            }

            _ = ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await CreateContactIcon(selectedItem);
                // CreateContactIcon has just set _selectedItems from the tapped row. The
                // read-status update runs only when that contact already has a conversation id.
                string conversationId = _selectedItems.ConversationId;
                if (!string.IsNullOrEmpty(conversationId))
                {
                    await Task.Run(async () =>
                    {
                        await _services.FileService.UpdateMessageReadStatus(conversationId, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.CompanyCode);
                    });
                }

                // Counts the unread messages in the thread just loaded and removes that many from
                // the Messages badge and the app-wide total.
                int previousCount = Messages.Count(x => !x.IsRead);
                ScrollableHeaderItemModel itemModel = CustomScrollableHeaderList.FirstOrDefault(x => x.Header == "Messages");
                if (itemModel != null && itemModel.BadgeCount != null)
                {
                    // A badge that reaches 0 becomes null, and a null int? turns into an empty
                    // string in MessageCount. Badge 5 with 2 unread leaves 3 and MessageCount "3";
                    // badge 2 with 2 unread leaves null and MessageCount "".
                    itemModel.BadgeCount = itemModel.BadgeCount - previousCount is 0 ? null : itemModel.BadgeCount - previousCount;
                    ViewModelBase.UpdatedTotalBadgeCount -= previousCount;
                    SelectedFileItem.MessageCount = itemModel.BadgeCount.ToString();
                }
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads the thread for the tapped contact and switches the tab to the conversation view.
        /// Sample cards never reach this method, which is why reading FileMsgs below is not guarded
        /// for those cards, whose query carries no "FileMsgs".
        /// </summary>
        private async Task CreateContactIcon(object selectedItem)
        {
            AppSpinner.ShowLoading(false);
            try
            {
                _isContactActive = true;
                _selectedItems = selectedItem as MessageContact;
                UserFullName = _selectedItems?.Name;
                string profilePicURL = _services.AppCache.State.UserInfo.ProfilePicUrl;
                // An empty profile URL, or one without "img_profile.png", shows the default and
                // company images and hides the name letters. A URL containing that file name shows
                // the letters instead.
                if (string.IsNullOrEmpty(profilePicURL) || !profilePicURL.Contains("img_profile.png"))
                {
                    IsShowContactNameLetters = false;
                    IsDefaultImageAvailable = true;
                    IsCompanyImageAvailable = true;
                }
                else
                {
                    IsDefaultImageAvailable = false;
                    IsCompanyImageAvailable = false;
                    IsShowContactNameLetters = true;
                }

                ImageString = profilePicURL;
                var body = new IndividualMessageReqBody
                {
                    OrderRefNum = FileDetailInfo.FileNumber,
                    MobileNumber = _services.AppCache.State.UserInfo.Phone,
                    RecipientEmail = _selectedItems?.EmailId
                };
                ServiceResponse<(IndividualMessageResponse response, Error errors)> apiResponse = await _services.FileService.GetIndividualMessageDetails(body, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo, _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType);
                if (apiResponse?.Data.Item1?.Message.Body != null)
                {
                    // Reversed so its order matches SendMessage, which inserts new messages at
                    // index 0.
                    Messages = new ObservableCollection<IndividualMessage>(Enumerable.Reverse(apiResponse.Data.Item1.Message.Body));
                    MsgReceiverName = _selectedItems.FNAndSN;
                }
                else if (apiResponse?.ErrorMessage == "TokenExpired")
                {
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false, null);
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.GoToAsync<DashBoardPageViewModel>("//roottab/dashboard/dashboardpage", vm => vm.IsExpired = true, animate: true);
                    });
                    AppSpinner.HideLoading();
                    return;
                }
                else
                {
                    // Any other failure shows an empty thread, and the view still switches to the
                    // conversation below.
                    Messages = new ObservableCollection<IndividualMessage>();
                }

                // Set to the signed-in user's own first and last name, joined by a space, not to
                // the contact's name.
                ContactName = _services.AppCache.State.UserInfo.FirstName + ' ' + _services.AppCache.State.UserInfo.LastName;
                var value = FileMsgs.FirstOrDefault(a => a.RecipientEmail == _selectedItems.EmailId);
                if (value != null)
                {
                    _isContactActive = value.IsContactActive;
                }

                MsgHomePageVisible = false;
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
            AppSpinner.HideLoading();
        }

        /// <summary>
        /// Builds the recipient list for the share page from officers, listing agents, sales reps,
        /// processors and selling agents, then sellers and buyers. Entries need both a name and an
        /// email. The same email under two roles appears twice.
        /// </summary>
        private List<EmailContactModel> ConvertToEmailContacts(FileContacts contacts)
        {
            emailContactModels = new List<EmailContactModel>();
            GetClosingOfficerInfo(contacts);
            GetListingAgentInfo(contacts);
            GetMarketingRepInformation(contacts);
            GetProcessorInfo(contacts);
            GetSellingAgentInfo(contacts);
            if (contacts.BuyerSellerDetails?.SellerInfo?.Count > 0)
            {
                contacts.BuyerSellerDetails.SellerInfo.ForEach(seller =>
                {
                    seller.Data.ForEach(data =>
                    {
                        if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                        {
                            emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                        }
                    });
                });
            }

            if (contacts.BuyerSellerDetails?.BuyerInfo?.Count > 0)
            {
                contacts.BuyerSellerDetails.BuyerInfo.ForEach(buyer =>
                {
                    buyer.Data.ForEach(data =>
                    {
                        if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                        {
                            emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                        }
                    });
                });
            }

            return emailContactModels;
        }

        /// <summary>
        /// Appends officers with a name and email to the current emailContactModels. It depends on
        /// ConvertToEmailContacts having reset the list first, and a null ClosingOfficerInfo
        /// throws. The four helpers below follow the same rules for their own role lists.
        /// </summary>
        private void GetClosingOfficerInfo(FileContacts contacts)
        {
            foreach (ClosingOfficer data in contacts.ContactOnFileDetails.ClosingOfficerInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                }
            }
        }

        private void GetListingAgentInfo(FileContacts contacts)
        {
            foreach (ListingAgent data in contacts.ContactOnFileDetails.ListingAgentInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                }
            }
        }

        private void GetMarketingRepInformation(FileContacts contacts)
        {
            foreach (MarketingRep data in contacts.ContactOnFileDetails.MarketingRepInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                }
            }
        }

        private void GetProcessorInfo(FileContacts contacts)
        {
            foreach (Processor data in contacts.ContactOnFileDetails.ProcessorInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                }
            }
        }

        private void GetSellingAgentInfo(FileContacts contacts)
        {
            foreach (SellingAgent data in contacts.ContactOnFileDetails.SellingAgentInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    emailContactModels.Add(new EmailContactModel() { Name = data.Name, EmailId = data.Email });
                }
            }
        }

        /// <summary>
        /// Static builder for the message contact list. It resets the shared static list, then
        /// appends closing officers, processors and sales reps in that order. Agents, buyers and
        /// sellers are never messageable here. Each entry gets the placeholder last message
        /// "Message" and the current time, which LoadContacts overwrites when a conversation
        /// exists.
        /// </summary>
        private static List<MessageContact> GetContactsFromFilecard(FileContacts contacts)
        {
            messageContacts = new List<MessageContact>();
            foreach (ClosingOfficer data in contacts.ContactOnFileDetails.ClosingOfficerInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    // Splits on single spaces: the first word becomes FirstName and the second
                    // becomes SecondName, and any further words are dropped from those two fields.
                    string[] splitNames = data.Name.Split(' ');
                    string firstname = splitNames[0];
                    string secondName = splitNames.Length > 1 ? splitNames[1] : string.Empty;
                    messageContacts.Add(new MessageContact() { MessageDatetime = System.DateTime.Now, LastMessage = "Message", Name = data.Name, FirstName = firstname, SecondName = secondName, EmailId = data.Email, Role = "Escrow/Closing Officer" });
                }
            }

            GetContactsProcessorInfo(contacts);
            GetMarketingRepInfo(contacts);
            return messageContacts;
        }

        /// <summary>
        /// Appends processors to the static list with Role "Processor". It must run after
        /// GetContactsFromFilecard has reset that list.
        /// </summary>
        private static void GetContactsProcessorInfo(FileContacts contacts)
        {
            foreach (Processor data in contacts.ContactOnFileDetails.ProcessorInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    string[] splitNames = data.Name.Split(' ');
                    string firstname = splitNames[0];
                    string secondName = splitNames.Length > 1 ? splitNames[1] : string.Empty;
                    messageContacts.Add(new MessageContact() { MessageDatetime = System.DateTime.Now, LastMessage = "Message", Name = data.Name, FirstName = firstname, SecondName = secondName, EmailId = data.Email, Role = "Processor" });
                }
            }
        }

        /// <summary>
        /// Appends sales reps to the static list with Role "Sales Rep", after the officers and
        /// processors.
        /// </summary>
        private static void GetMarketingRepInfo(FileContacts contacts)
        {
            foreach (MarketingRep data in contacts.ContactOnFileDetails.MarketingRepInfo)
            {
                if (!string.IsNullOrEmpty(data.Name) && !string.IsNullOrEmpty(data.Email))
                {
                    string[] splitNames = data.Name.Split(' ');
                    string firstname = splitNames[0];
                    string secondName = splitNames.Length > 1 ? splitNames[1] : string.Empty;
                    messageContacts.Add(new MessageContact() { MessageDatetime = System.DateTime.Now, LastMessage = "Message", Name = data.Name, FirstName = firstname, SecondName = secondName, EmailId = data.Email, Role = "Sales Rep" });
                }
            }
        }

        /// <summary>
        /// Receives the navigation parameters. Sample cards carry only the tab, contact, task,
        /// document and company entries. Real cards also need FileMsgs, ImageUrlString and the
        /// FileDetailInfo.* keys. A missing required key throws KeyNotFoundException, which ends up
        /// in HandleUIError and leaves later properties unset.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                if (query != null && query.Count > 0)
                {
                    FileDetailInfo = (FileDetail)query["FileDetailInfo"];
                    if (FileDetailInfo.SampleFileCard)
                    {
                        CustomScrollableHeaderList = (ObservableCollection<ScrollableHeaderItemModel>)query["CustomScrollableHeaderList"];
                        SelectedTab = (string)query["SelectedTab"];
                        Contacts = (FileContacts)query["Contacts"];
                        Tasks = (List<Tasks>)query["Tasks"];
                        Documents = (List<Documents>)query["Documents"];
                        CompanyName = (string)query["CompanyName"];
                        CreateContactDetailInformations();
                    }
                    else
                    {
                        // These FileDetailInfo.* values are written onto the FileDetail object
                        // that was just received. SendMessage later reads RequestorTypeValue and
                        // InvitationId for its request body.
                        FileDetailInfo.SharedBy = (string)query["FileDetailInfo.SharedBy"];
                        CustomScrollableHeaderList = (ObservableCollection<ScrollableHeaderItemModel>)query["CustomScrollableHeaderList"];
                        SelectedTab = (string)query["SelectedTab"];
                        Contacts = (FileContacts)query["Contacts"];
                        Tasks = (List<Tasks>)query["Tasks"];
                        Documents = (List<Documents>)query["Documents"];
                        CompanyName = (string)query["CompanyName"];
                        FileMsgs = (ObservableCollection<FileMessages>)query["FileMsgs"];
                        ImageUrlString = (string)query["ImageUrlString"];
                        // Runs after Contacts and FileDetailInfo are assigned, since the contact
                        // groups are built from both.
                        CreateContactDetailInformations();
                        FileDetailInfo.RequestorTypeValue = (string)query["FileDetailInfo.RequestorTypeValue"];
                        MsgHomePageVisible = true;
                        // The only optional key: without it, SelectedFile keeps its current value,
                        // which starts as the empty instance from the constructor.
                        if (query.TryGetValue("SelectedFile", out var selectedFile))
                        {
                            SelectedFile = (FileCardListResponse)query["SelectedFile"];
                        }

                        FileDetailInfo.InvitationId = (string)query["FileDetailInfo.InvitationId"];
                    }
                    // Emptying the dictionary means a later call with this same dictionary finds
                    // Count 0 and changes nothing.
                    query.Clear();
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.Render);
            }
        }
    }
}
