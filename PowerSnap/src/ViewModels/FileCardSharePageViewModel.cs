/*
 * Drives a page that shares a file by email. It gathers recipients as chips, typed in or picked
 * from device contacts and file contacts, along with a subject, a message and optionally documents
 * and task progress, then sends them through the user service. The navigation query sets the mode:
 * with a document URL it sends that link, otherwise it sends the attached documents and, when
 * toggled on, the task list. OnPageLoad reads Documents, Tasks and IsDocumentEmail to set the
 * title, subject and warnings, so ApplyQueryAttributes must run first for those values to take
 * effect. The chip list, two helper lists and the semicolon-joined EmailIdValue string are kept in
 * step by the chip, contact and dismiss methods, and EnableDisableSendButton recomputes the send
 * button after each change that affects it.
 */
#region using

using CommunityToolkit.Maui.Core;
using MoreLinq;
using PowerSnap.Platforms;
using PowerSnap.Views;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;

#endregion

namespace PowerSnap.ViewModels
{
    public partial class FileCardSharePageViewModel : ViewModelBase, IQueryAttributable
    {
        /// <summary>
        /// Wires every command to its handler. It also creates the three recipient lists up front,
        /// so chip creation and dismissal can work before any contacts have been loaded.
        /// </summary>
        public FileCardSharePageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            // The three field unfocus commands all refresh the send button. Its state therefore
            // catches up whenever the user leaves the To, subject or message field.
            EmailUnfocusedCommand = new Command(
                    EnableDisableSendButton, () => { return true; });

            SubjectUnfocusedCommand = new Command(
                    EnableDisableSendButton, () => { return true; });

            MessageUnfocusedCommand = new Command(
                   EnableDisableSendButton, () => { return true; });

            GoToPreviousPageCommand = new CustomDelegateTimerCommand(
              () => BackButtonTapped(), () => { return true; });

            OpenContactCommand = new CustomDelegateTimerCommand(
                () => LoadContacts(), () => true);

            AttachTappedCommand = new CustomDelegateTimerCommand(
                () => ShowAttachDocumentPopup(), () => { return true; });

            RemoveAdditionalDocCellCommand = new CustomDelegateTimerCommand<DocInfo>(
                item => AttachedDocRemoveAction(item), item => { return true; });

            SendButtonTappedCommand = new CustomDelegateTimerCommand(
               () => SendButtonTapped(), () => { return true; });

            // A plain Command with no can-execute delegate is always executable. The page uses it
            // to push in-place chip list changes out as a new list.
            RefreshCollectionCommand = new Command(ExecuteRefreshCollectionCommand);

            // Unfocus passes "Enter", which turns whatever text is left into a chip. Text change
            // passes "Other", which makes a chip only once the text ends with a separator.
            EmailIdEnterUnfocusedCommand = new Command(EmailIdEnterUnfocused, () => true);

            EmailIdEnterTextChangedCommand = new Command(EmailIdEnterTextChanged, () => true);

            DismissSelectedContactCommand = new CustomDelegateTimerCommand<EmailContactModel>(
               item => DismissSelectedContact(item), item => { return true; });

            // Set through the property, so the binding sees a non-null list from the start.
            SelectedContactList = new List<EmailContactModel>();
            _selectedEnteredEmailList = new List<EmailContactModel>();
            _emailConcatList = new List<EmailContactModel>();
        }
        #region properties

        /// <summary>
        /// Must be async void because Command takes an Action. Nothing awaits it, so the command
        /// returns before the chip exists.
        /// </summary>
        private async void EmailIdEnterTextChanged()
        {
            await EmailIdEnterCompleted("Other");
        }
        private async void EmailIdEnterUnfocused()
        {
            await EmailIdEnterCompleted("Enter");
        }

        /// <summary>
        /// The chip being built. EmailIdEnterCompleted sets it and CreateChip then reads it, so it
        /// must be assigned before each CreateChip call.
        /// </summary>
        private EmailContactModel _emailContactModel;

        /// <summary>
        /// Chooses the send path ("EmailDocumentUrl" or "EmailDocumentTask") and the page title.
        /// When true, it also lifts the attachment requirement in EnableDisableSendButton.
        /// </summary>
        private bool _isDocumentEmail;

        public bool IsDocumentEmail
        {
            get { return _isDocumentEmail; }
            set
            {
                if (_isDocumentEmail == value)
                    return;

                _isDocumentEmail = value;
                RaisePropertyChanged(nameof(IsDocumentEmail));
            }
        }

        /// <summary>
        /// Its setter recomputes the send button, so switching progress on can enable sending even
        /// with no documents attached.
        /// </summary>
        private bool _isAttachProgress = false;

        /// <summary>
        /// Property for getting IsAttachProgress selection
        /// </summary>
        public bool IsAttachProgress
        {
            get
            {
                return _isAttachProgress;
            }

            set
            {
                if (_isAttachProgress == value)
                    return;
                _isAttachProgress = value;
                RaisePropertyChanged(nameof(IsAttachProgress));
                EnableDisableSendButton();
            }
        }
        /// <summary>
        /// Every document of the file, taken from the query. ShowAttachDocumentPopup sets
        /// IsSelected on these items and may reorder the list by name.
        /// </summary>
        private List<DocInfo> _documents;

        /// <summary>
        /// Property for getting Documents Collection
        /// </summary>
        public List<DocInfo> Documents
        {
            get
            {
                return _documents;
            }

            set
            {
                if (Equals(_documents, value))
                    return;
                _documents = value;
                RaisePropertyChanged(nameof(Documents));
            }
        }

        /// <summary>
        /// The file's progress entries. They are sent only when IsAttachProgress is true, and a
        /// null value keeps the attach toggle disabled.
        /// </summary>
        private List<Tasks> _tasks;

        /// <summary>
        /// Property for getting the Task collection
        /// </summary>
        public List<Tasks> Tasks
        {
            get
            {
                return _tasks;
            }

            set
            {
                if (Equals(_tasks, value))
                    return;
                _tasks = value;
                RaisePropertyChanged(nameof(Tasks));
            }
        }
        /// <summary>
        /// The documents chosen to send. The attach popup result replaces the whole collection, and
        /// single items are taken out through RemoveAdditionalDocCellCommand. SendButtonTapped
        /// calls ToList on it without a null check in task mode.
        /// </summary>
        private ObservableCollection<DocInfo> _attachDocuments;

        public ObservableCollection<DocInfo> AttachDocuments
        {
            get
            {
                return _attachDocuments;
            }

            set
            {
                if (Equals(_attachDocuments, value))
                    return;
                _attachDocuments = value;
                RaisePropertyChanged(nameof(AttachDocuments));
            }
        }
        /// <summary>
        /// True while LoadContacts is checking permission. While it is true, OnShellNavigatingOut
        /// keeps the form instead of clearing it.
        /// </summary>
        private bool _isClickedOnLoadContacts = false;

        public bool IsClickedOnLoadContacts
        {
            get
            {
                return _isClickedOnLoadContacts;
            }

            set
            {
                if (_isClickedOnLoadContacts == value)
                    return;
                _isClickedOnLoadContacts = value;
                RaisePropertyChanged(nameof(IsClickedOnLoadContacts));
            }
        }

        private bool _isEnableSelectContacts = true;
        private bool _isAddFiles = true;

        /// <summary>Whether the contact chips take taps; the page turns them off while the chip area opens.</summary>
        public bool IsEnableSelectContacts
        {
            get => _isEnableSelectContacts;
            set
            {
                if (_isEnableSelectContacts == value)
                    return;
                _isEnableSelectContacts = value;
                RaisePropertyChanged(nameof(IsEnableSelectContacts));
            }
        }

        /// <summary>Whether files can be attached; the page turns it off while the chip area opens.</summary>
        public bool IsAddFiles
        {
            get => _isAddFiles;
            set
            {
                if (_isAddFiles == value)
                    return;
                _isAddFiles = value;
                RaisePropertyChanged(nameof(IsAddFiles));
            }
        }

        /// <summary>
        /// The page calls this when the selected contacts are shown: the contact loading is over.
        /// </summary>
        public void StopSelectProgressStatus()
        {
            IsClickedOnLoadContacts = false;
            IsEnableSelectContacts = true;
            IsAddFiles = true;
            AppSpinner.HideLoading();
        }

        private CustomDelegateTimerCommand _attachTappedCommand;

        public CustomDelegateTimerCommand AttachTappedCommand
        {
            get
            {
                return _attachTappedCommand;
            }

            set
            {
                if (Equals(_attachTappedCommand, value))
                    return;
                _attachTappedCommand = value;
                RaisePropertyChanged(nameof(AttachTappedCommand));
            }
        }

        /// <summary>
        /// Written only by EnableDisableSendButton, always together with SendButtonBgColor.
        /// </summary>
        private bool _isSaveBtnEnabled;
        public bool IsSaveBtnEnabled
        {
            get { return _isSaveBtnEnabled; }
            set
            {
                if (_isSaveBtnEnabled == value)
                    return;

                _isSaveBtnEnabled = value;
                RaisePropertyChanged(nameof(IsSaveBtnEnabled));
            }
        }
        private Color _sendButtonBgColor;
        public Color SendButtonBgColor
        {
            get { return _sendButtonBgColor; }
            set
            {
                if (Equals(_sendButtonBgColor, value))
                    return;
                _sendButtonBgColor = value;
                RaisePropertyChanged(nameof(SendButtonBgColor));
            }
        }

        /// <summary>
        /// Set once in OnPageLoad from the Documents count.
        /// </summary>
        private Color _attachButtonColor;
        public Color AttachButtonColor
        {
            get { return _attachButtonColor; }
            set
            {
                if (Equals(_attachButtonColor, value))
                    return;
                _attachButtonColor = value;
                RaisePropertyChanged(nameof(AttachButtonColor));
            }
        }
        /// <summary>
        /// All recipients as one string, each address followed by ";". CreateChip puts new
        /// addresses at the front, DismissSelectedContact removes the last matching "address;", and
        /// ShowContactsPopup rebuilds the whole string.
        /// </summary>
        private string _emailIdValue;
        public string EmailIdValue
        {
            get { return _emailIdValue; }
            set
            {
                if (string.Equals(_emailIdValue, value, StringComparison.Ordinal))
                    return;

                _emailIdValue = value;
                RaisePropertyChanged(nameof(EmailIdValue));
            }
        }

        /// <summary>
        /// The text still being typed in the chip entry. It is cleared after each chip is made and
        /// whenever the ten-chip limit rejects one.
        /// </summary>
        private string _chipText = string.Empty;

        public string ChipText
        {
            get { return _chipText; }
            set
            {
                if (string.Equals(_chipText, value, StringComparison.Ordinal))
                    return;

                _chipText = value;
                RaisePropertyChanged(nameof(ChipText));
            }
        }

        private string _subjectValue;
        public string SubjectValue
        {
            get { return _subjectValue; }
            set
            {
                if (string.Equals(_subjectValue, value, StringComparison.Ordinal))
                    return;

                _subjectValue = value;
                RaisePropertyChanged(nameof(SubjectValue));
            }
        }

        private string _messageValue;
        public string MessageValue
        {
            get { return _messageValue; }
            set
            {
                if (string.Equals(_messageValue, value, StringComparison.Ordinal))
                    return;

                _messageValue = value;
                RaisePropertyChanged(nameof(MessageValue));
            }
        }
        /// <summary>
        /// This flag and the next two are reset to true at the start of ValidateFields. Only the
        /// field that fails first is set to false.
        /// </summary>
        private bool _isMailToValid = false;
        public bool IsMailToValid
        {
            get { return _isMailToValid; }
            set
            {
                if (_isMailToValid == value)
                    return;

                _isMailToValid = value;
                RaisePropertyChanged(nameof(IsMailToValid));
            }
        }
        private bool _isMailSubjectValid = false;
        public bool IsMailSubjectValid
        {
            get { return _isMailSubjectValid; }
            set
            {
                if (_isMailSubjectValid == value)
                    return;

                _isMailSubjectValid = value;
                RaisePropertyChanged(nameof(IsMailSubjectValid));
            }
        }

        private bool _isBriefMessageValid = false;
        public bool IsBriefMessageValid
        {
            get { return _isBriefMessageValid; }
            set
            {
                if (_isBriefMessageValid == value)
                    return;

                _isBriefMessageValid = value;
                RaisePropertyChanged(nameof(IsBriefMessageValid));
            }
        }

        /// <summary>
        /// A callback the page supplies. ShowAttachDocumentPopup invokes it with true after
        /// documents are attached.
        /// </summary>
        private Action<bool> _onScrollToBottom;

        public Action<bool> OnScrollToBottom
        {
            get { return _onScrollToBottom; }
            set
            {
                if (Equals(_onScrollToBottom, value))
                    return;
                _onScrollToBottom = value;
                RaisePropertyChanged(nameof(OnScrollToBottom));
            }
        }
        private CustomDelegateTimerCommand _goToPreviousPageCommand;

        /// <summary>
        /// Property for Binding Back Button Command
        /// </summary>
        public CustomDelegateTimerCommand GoToPreviousPageCommand
        {
            get
            {
                return _goToPreviousPageCommand;
            }

            set
            {
                if (Equals(_goToPreviousPageCommand, value))
                    return;
                _goToPreviousPageCommand = value;
                RaisePropertyChanged(nameof(GoToPreviousPageCommand));
            }
        }
        /// <summary>
        /// Raw device contacts from the last LoadContacts call.
        /// </summary>
        private List<Contact> _contactList;

        public List<Contact> ContactList
        {
            get { return _contactList; }
            set
            {
                if (Equals(_contactList, value))
                    return;
                _contactList = value;
                RaisePropertyChanged(nameof(ContactList));
            }
        }

        /// <summary>
        /// Within this class it is only cleared, when navigating out.
        /// </summary>
        private List<string> _emailArray;

        public List<string> EmailArray
        {
            get { return _emailArray; }
            set
            {
                if (Equals(_emailArray, value))
                    return;
                _emailArray = value;
                RaisePropertyChanged(nameof(EmailArray));
            }
        }

        /// <summary>
        /// One entry per email of each device contact. A contact with two emails gives two entries
        /// with the same Name. It is rebuilt on each LoadContacts call and handed to the contacts
        /// popup.
        /// </summary>
        private List<EmailContactModel> _emailContactList;

        public List<EmailContactModel> EmailContactList
        {
            get { return _emailContactList; }
            set
            {
                if (Equals(_emailContactList, value))
                    return;
                _emailContactList = value;
                RaisePropertyChanged(nameof(EmailContactList));
            }
        }

        private CustomDelegateTimerCommand _openContactCommand;

        public CustomDelegateTimerCommand OpenContactCommand
        {
            get
            {
                return _openContactCommand;
            }

            set
            {
                if (Equals(_openContactCommand, value))
                    return;
                _openContactCommand = value;
                RaisePropertyChanged(nameof(OpenContactCommand));
            }
        }

        public CustomDelegateTimerCommand<DocInfo> RemoveAdditionalDocCellCommand { get; }

        private bool _isChipVisible;

        public bool IsChipVisible
        {
            get { return _isChipVisible; }
            set
            {
                if (_isChipVisible == value)
                    return;
                _isChipVisible = value;
                RaisePropertyChanged(nameof(IsChipVisible));
            }
        }

        /// <summary>
        /// Set to true after the chip list changes in place. ExecuteRefreshCollectionCommand sets
        /// it back to false, so because the setter only raises on a change, every later true raises
        /// again.
        /// </summary>
        private bool _refreshSelectedContacts;

        public bool RefreshSelectedContacts
        {
            get { return _refreshSelectedContacts; }
            set
            {
                if (_refreshSelectedContacts == value)
                    return;
                _refreshSelectedContacts = value;
                RaisePropertyChanged(nameof(RefreshSelectedContacts));
            }
        }

        /// <summary>
        /// The chips on screen, with the newest typed chip at index 0. CreateChip and
        /// LimitSelectedContacts cap it at ten. LimitSelectedContacts can make it the same list
        /// instance as _emailConcatList or _selectedEnteredEmailList, so in-place edits then show
        /// in both.
        /// </summary>
        private List<EmailContactModel> _selectedContactList;

        public List<EmailContactModel> SelectedContactList
        {
            get { return _selectedContactList; }
            set
            {
                if (Equals(_selectedContactList, value))
                    return;
                _selectedContactList = value;
                RaisePropertyChanged(nameof(SelectedContactList));
            }
        }

        /// <summary>
        /// Only the addresses typed as chips. ShowContactsPopup places them ahead of the popup
        /// picks when it merges the two.
        /// </summary>
        private readonly List<EmailContactModel> _selectedEnteredEmailList;

        /// <summary>
        /// The last combined list that passed the ten-address limit. LimitSelectedContacts falls
        /// back to it when a new selection goes over the limit.
        /// </summary>
        private List<EmailContactModel> _emailConcatList;

        public ICommand EmailUnfocusedCommand { get; }
        public ICommand SubjectUnfocusedCommand { get; }
        public ICommand MessageUnfocusedCommand { get; }

        private CustomDelegateTimerCommand _sendButtonTappedCommand;

        /// <summary>
        /// Property for Binding send Button Command
        /// </summary>
        public CustomDelegateTimerCommand SendButtonTappedCommand
        {
            get
            {
                return _sendButtonTappedCommand;
            }

            set
            {
                if (Equals(_sendButtonTappedCommand, value))
                    return;
                _sendButtonTappedCommand = value;
                RaisePropertyChanged(nameof(SendButtonTappedCommand));
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Taken from the app cache on page load. It supplies the names in the default subject and
        /// is passed to SendEmail.
        /// </summary>
        private User _userInfo;
        #endregion

        #region Properties

        public User UserInfo
        {
            get
            {
                return _userInfo;
            }

            set
            {
                if (Equals(_userInfo, value))
                    return;
                _userInfo = value;
                RaisePropertyChanged(nameof(UserInfo));
            }
        }

        /// <summary>
        /// True whenever Tasks is non-null, even if the list is empty.
        /// </summary>
        private bool _isAttachToggleEnabled;

        public bool IsAttachToggleEnabled
        {
            get { return _isAttachToggleEnabled; }
            set
            {
                if (_isAttachToggleEnabled == value)
                    return;
                _isAttachToggleEnabled = value;
                RaisePropertyChanged(nameof(IsAttachToggleEnabled));
            }
        }
        private string _warningMessage;

        public string WarningMessage
        {
            get { return _warningMessage; }
            set
            {
                if (string.Equals(_warningMessage, value, StringComparison.Ordinal))
                    return;

                _warningMessage = value;
                RaisePropertyChanged(nameof(WarningMessage));
            }
        }
        private bool _showWarning;

        public bool ShowWarning
        {
            get { return _showWarning; }
            set
            {
                if (_showWarning == value)
                    return;
                _showWarning = value;
                RaisePropertyChanged(nameof(ShowWarning));
            }
        }

        private bool _pageNavigated;

        public bool PageNavigated
        {
            get { return _pageNavigated; }
            set
            {
                if (_pageNavigated == value)
                    return;
                _pageNavigated = value;
                RaisePropertyChanged(nameof(PageNavigated));
            }
        }

        #endregion

        #region OnCreate and OnStart of Page
        /// <summary>
        /// A page-local copy of the cached IsSystemPopUpNotDisplayed flag. PermissionDenied sets it
        /// to true, and OnShellNavigatingOut writes it back to the cache and saves.
        /// </summary>
        private bool _displayNoSystemPopUp = false;

        private string _propertyAddress;

        public string PropertyAddress
        {
            get { return _propertyAddress; }
            set
            {
                if (string.Equals(_propertyAddress, value, StringComparison.Ordinal))
                    return;
                _propertyAddress = value;
                RaisePropertyChanged(nameof(PropertyAddress));
            }
        }

        /// <summary>
        /// Contacts linked to the file, from the query. They are shown in the contacts popup, and
        /// their IsSelected flags are set by UpdateEmailSelection and cleared by
        /// DismissSelectedContact.
        /// </summary>
        private List<EmailContactModel> _fileContactList;

        public List<EmailContactModel> FileContactList
        {
            get { return _fileContactList; }
            set
            {
                if (Equals(_fileContactList, value))
                    return;
                _fileContactList = value;
                RaisePropertyChanged(nameof(FileContactList));
            }
        }

        /// <summary>
        /// Sent only in document mode, as the link argument of SendEmail.
        /// </summary>
        private string _documentUrl;

        public string DocumentUrl
        {
            get { return _documentUrl; }
            set
            {
                if (string.Equals(_documentUrl, value, StringComparison.Ordinal))
                    return;
                _documentUrl = value;
                RaisePropertyChanged(nameof(DocumentUrl));
            }
        }

        private string _fileEmailPageTitle;

        public string FileEmailPageTitle
        {
            get { return _fileEmailPageTitle; }
            set
            {
                if (string.Equals(_fileEmailPageTitle, value, StringComparison.Ordinal))
                    return;
                _fileEmailPageTitle = value;
                RaisePropertyChanged(nameof(FileEmailPageTitle));
            }
        }
        private CustomDelegateTimerCommand<EmailContactModel> _dismissSelectedContactCommand;

        public CustomDelegateTimerCommand<EmailContactModel> DismissSelectedContactCommand
        {
            get
            {
                return _dismissSelectedContactCommand;
            }

            set
            {
                if (Equals(_dismissSelectedContactCommand, value))
                    return;
                _dismissSelectedContactCommand = value;
                RaisePropertyChanged(nameof(DismissSelectedContactCommand));
            }
        }

        public ICommand RefreshCollectionCommand
        {
            get
            {
                return _refreshCollectionCommand;
            }

            set
            {
                if (Equals(_refreshCollectionCommand, value))
                    return;
                _refreshCollectionCommand = value;
                RaisePropertyChanged(nameof(RefreshCollectionCommand));
            }
        }
        /// <summary>
        /// Copies the items into a new list so the setter's reference check sees a change and the
        /// chips rebind. The copy also ends any sharing of instances with the helper lists. The
        /// send button is then recomputed and the refresh flag reset.
        /// </summary>
        private void ExecuteRefreshCollectionCommand()
        {
            SelectedContactList = new List<EmailContactModel>(_selectedContactList);
            EnableDisableSendButton();
            RefreshSelectedContacts = false;
        }

        private ICommand _refreshCollectionCommand;

        private ICommand _emailIdEnterUnfocusedCommand;

        public ICommand EmailIdEnterUnfocusedCommand
        {
            get { return _emailIdEnterUnfocusedCommand; }
            set
            {
                if (Equals(_emailIdEnterUnfocusedCommand, value))
                    return;
                _emailIdEnterUnfocusedCommand = value;
                RaisePropertyChanged(nameof(EmailIdEnterUnfocusedCommand));
            }
        }

        private ICommand _emailIdEnterTextChangedCommand;

        public ICommand EmailIdEnterTextChangedCommand
        {
            get { return _emailIdEnterTextChangedCommand; }
            set
            {
                if (Equals(_emailIdEnterTextChangedCommand, value))
                    return;
                _emailIdEnterTextChangedCommand = value;
                RaisePropertyChanged(nameof(EmailIdEnterTextChangedCommand));
            }
        }

        /// <summary>
        /// Turns ChipText into a chip. The item string only chooses when a chip is made.
        /// </summary>
        private async Task EmailIdEnterCompleted(string item)
        {
            if (ChipText.StartsWith(';') || ChipText.StartsWith(",") || ChipText.StartsWith(' '))
            {
                ChipText = ChipText.Replace(";", "").Replace(",", "").Trim();
            }
            // Empty text, including text that was only separators, makes no chip.
            if (string.IsNullOrEmpty(ChipText))
            {
                return;
            }
            if (item.Equals("Other"))
            {
                if (ChipText.EndsWith(';') || ChipText.EndsWith(",") || ChipText.EndsWith(' '))
                {
                    // IsValidEmail holds a colour: black when ValidationHelpers accepts the
                    // stripped address, red otherwise. An invalid address still becomes a chip.
                    _emailContactModel = new EmailContactModel
                    {
                        EmailId = ChipText.Replace(";", "").Replace(",", "").Trim(), IsValidEmail = (ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()) ? (Color)Application.Current.Resources["BlackColor"] : (Color)Application.Current.Resources["RedColor"])
                    };
                    await CreateChip();
                }
            }
            else
            {
                // On unfocus, EmailId keeps the text as typed, while the colour check uses the
                // stripped text. So "x@y" gives a red chip.
                _emailContactModel = new EmailContactModel
                {
                    EmailId = ChipText, IsValidEmail = (ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()) ? (Color)Application.Current.Resources["BlackColor"] : (Color)Application.Current.Resources["RedColor"])
                };
                await CreateChip();
            }
        }

        /// <summary>
        /// Method for creating chip in from
        /// </summary>
        private async Task CreateChip()
        {
            // The check runs before the insert, so the count goes from 9 to 10 for the tenth chip
            // and an eleventh is refused.
            if (SelectedContactList.Count < 10)
            {
                // The chip is inserted at the front of the visible list and appended to both
                // helper lists, which keeps them in step for later limit checks and dismissals.
                SelectedContactList.Insert(0, _emailContactModel);
                _selectedEnteredEmailList.Add(_emailContactModel);
                _emailConcatList.Add(_emailContactModel);
                IsChipVisible = true;
                if (string.IsNullOrEmpty(EmailIdValue))
                {
                    EmailIdValue = string.Empty;
                }
                EmailIdValue = ChipText.Replace(";", "").Replace(",", "").Trim() + ";" + EmailIdValue;
                // The list was changed in place, so this flag is what tells the page to rebind.
                RefreshSelectedContacts = true;
                ChipText = string.Empty;
            }
            else
            {
                ChipText = string.Empty;
                // Over the limit the typed text is dropped and only an alert is shown.
                await AppPopupInputService.ShowMessageOkAlertPopup("Limit Exceeds", "Limit ten emails only", "OK", null, true);
            }
        }


        /// <summary>
        /// This method will trigger on page load or navigated
        /// </summary>
        public void OnPageLoad()
        {
            //Make an entry for Send Email screen page for every visit
            AppLogger.SetScreenAndClassName("FileCardShare Screen", nameof(FileCardSharePageViewModel));

            // The cached flag is copied here and written back on navigating out, so
            // PermissionDenied's change lasts between visits.
            _displayNoSystemPopUp = _services.AppCache.State.IsSystemPopUpNotDisplayed;
            UserInfo = _services.AppCache.State.UserInfo;
            IsChipVisible = false;
            // A null Documents makes "Documents?.Count == 0" false, so the button gets the theme
            // colour. Only an empty list turns it gray.
            AttachButtonColor = Documents?.Count == 0 ? (Color)Application.Current.Resources["GrayColor"] : Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
            FileEmailPageTitle = IsDocumentEmail ? "Share Documents" : "Share Progress and Documents";
            // With no cached user both names are empty, giving "Courtesy of " followed by a space.
            SubjectValue = $"Courtesy of {UserInfo?.FirstName} {UserInfo?.LastName}";
            EnableDisableSendButton();
            // Missing documents take priority. For example, with 3 documents and an empty Tasks
            // list, the warning becomes the progress message.
            if (Documents == null || Documents.Count == 0)
                WarningMessage = "No Documents available for this file";
            else if (Tasks == null || Tasks.Count == 0)
                WarningMessage = "No progress available for this file";
            else
                WarningMessage = "";
            IsAttachToggleEnabled = Tasks != null;
            // Shown when either list is null or empty, even if WarningMessage only names one of
            // them.
            ShowWarning = Documents == null || Documents.Count == 0 || Tasks == null || Tasks.Count == 0;
        }

        /// <summary>
        /// Clears the typed recipients, subject, message, progress toggle and chips when leaving,
        /// then saves the permission-popup flag. It skips all of this while IsClickedOnLoadContacts
        /// is true.
        /// </summary>
        protected override Task OnShellNavigatingOut
            (string sender, ShellNavigatingEventArgs args)
        {
            if(!IsClickedOnLoadContacts)
            {
                EmailArray = null;
                EmailIdValue = string.Empty;
                SubjectValue = string.Empty;
                MessageValue = string.Empty;
                IsAttachProgress = false;
                IsChipVisible = false;
                // The backing lists are cleared in place, so no change is raised for
                // SelectedContactList.
                _selectedContactList.Clear();
                _selectedEnteredEmailList.Clear();
                _emailConcatList.Clear();
                _services.AppCache.State.IsSystemPopUpNotDisplayed = _displayNoSystemPopUp;
                _services.AppCache.Save();
            }
            return base.OnShellNavigatingOut(sender, args);
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Queues the pop on the main thread and returns a completed task at once. Callers that
        /// await it do not wait for the navigation to finish.
        /// </summary>
        public Task BackButtonTapped()
        {
            ThreadingHelpers.InvokeOnMainThread(async () => await AppNavigationService.PopAsync("FileCardSharePage"));
            return Task.CompletedTask;
        }
        /// <summary>
        /// Sending needs non-empty To, subject and message. Outside document mode it also needs an
        /// attachment or the progress toggle. For example, with all text filled in, zero attached
        /// documents and progress off, the button stays disabled. A null AttachDocuments does not
        /// block it, because a null count is not equal to 0.
        /// </summary>
        private void EnableDisableSendButton()
        {
            if (string.IsNullOrEmpty(EmailIdValue) || string.IsNullOrEmpty(SubjectValue) || string.IsNullOrEmpty(MessageValue) || (!IsDocumentEmail && AttachDocuments?.Count == 0 && !IsAttachProgress))
            {
                IsSaveBtnEnabled = false;
                SendButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            }
            else
            {
                SendButtonBgColor = (Color)Application.Current.Resources["backgroundColor"];
                IsSaveBtnEnabled = true;
            }
        }

        #endregion

        #region document selection
        /// <summary>
        /// Removing documents from selected document collection
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private Task AttachedDocRemoveAction(DocInfo document)
        {
            if (document != null)
            {
                document.IsSelected = false;
                AttachDocuments.Remove(document);
                EnableDisableSendButton();
            }

            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// On iOS the explanatory alert appears only when the flag is already true. So the first
        /// denial shows nothing and sets the flag, and later denials show the alert. The spinner is
        /// hidden in every case.
        /// </summary>
        private async Task PermissionDenied()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && _displayNoSystemPopUp)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Access Denied!", "You have denied access contact permissions earlier. Please navigate to app settings and enable it", "OK", null, true);
            }

            if(!_displayNoSystemPopUp)
            {
                _displayNoSystemPopUp = true;
            }

            AppSpinner.HideLoading();
        }

        #region Contact Email IDs

        /// <summary>
        /// Shows the contacts popup on the main thread. A string result means it was dismissed. A
        /// list result is filtered to the selected entries, added after the typed chips, limited to
        /// ten, and then written back into EmailIdValue.
        /// </summary>
        private async Task ShowContactsPopup()
        {
            object selectedOption = new object();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                selectedOption = await AppPopupInputService.ShowFileCardEmailContactsPopup(EmailContactList, FileContactList);
            });

            if (selectedOption is string)
            {
                return;
            }

            List<EmailContactModel> emailContactModelList = (selectedOption as List<EmailContactModel>).Where(x => x.IsSelected).ToList();
            string emailIds = string.Empty;
            var totalEmailList = _selectedEnteredEmailList.Concat(emailContactModelList).ToList();
           
            await LimitSelectedContacts(totalEmailList);
            EmailIdValue = string.Empty;
            SelectedContactList.ForEach(contact =>
            {
                List<string> splitEmails = contact.EmailId.Split(new string[] { ": " }, StringSplitOptions.None).ToList();
                if (!string.IsNullOrEmpty(EmailIdValue))
                {
                    List<string> splitEmailIds = EmailIdValue.Split(';', ',').ToList();
                    if (!splitEmailIds.Contains(splitEmails.LastOrDefault()))
                    {
                        emailIds = emailIds + splitEmails.LastOrDefault() + ";";
                    }
                }
                else
                {
                    emailIds = emailIds + splitEmails.LastOrDefault() + ";";
                }
            });
            

            if (!string.IsNullOrEmpty(EmailIdValue))
            {
                string endingChars = EmailIdValue.Trim();
                int length = Math.Max(endingChars.Length - 1, 0);
                string lastLetter = endingChars[length..].Trim();
                if (lastLetter.Equals(";"))
                {
                    EmailIdValue = EmailIdValue + emailIds;
                }
                else
                {
                    EmailIdValue = EmailIdValue + ";" + emailIds;
                }
            }
            else
            {
                EmailIdValue = emailIds;
            }
            // The chip list was replaced, so the area is shown and a rebind is requested.
            IsChipVisible = true;
            RefreshSelectedContacts = true;
        }

        /// <summary>
        /// Accepts the combined list only when it has at most ten entries. For example, 4 typed
        /// plus 8 picked is 12, so the chips go back to the last accepted list, or to the
        /// typed-only list if none was accepted yet, and an alert is shown.
        /// </summary>
        private async Task LimitSelectedContacts(List<EmailContactModel> totalEmailList)
        {
            if (totalEmailList.Count <= 10)
            {
                SelectedContactList = new List<EmailContactModel>();
                _emailConcatList = new List<EmailContactModel>();
                // From here on, the chip list and _emailConcatList are the same instance.
                SelectedContactList = totalEmailList;
                _emailConcatList = SelectedContactList;
            }
            else
            {
                if (_emailConcatList.Count == 0)
                {
                    SelectedContactList = _selectedEnteredEmailList;
                }
                else
                {
                    SelectedContactList = _emailConcatList;
                }
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", $"Limit ten emails only", "OK", null, true);
            }            
        }
        /// <summary>
        /// Implementation for removing the selected email
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private Task DismissSelectedContact(EmailContactModel item)
        {
            if(_selectedContactList != null)
            {
                _selectedContactList.Remove(item);
                _selectedEnteredEmailList.Remove(item);
                _emailConcatList.Remove(item);
                // File contacts are unselected by Name, so every file contact with the same name
                // is cleared.
                if (FileContactList.Contains(item))
                {
                    FileContactList.ForEach(filecontact =>
                    {
                        if (filecontact.Name.Equals(item.Name))
                        {
                            filecontact.IsSelected = false;
                        }
                    });
                }
                // Only the last "email;" occurrence is removed from the recipient string.
                EmailIdValue = EmailIdValue.ReplaceLast(item.EmailId + ";", string.Empty);
                RefreshSelectedContacts = true;
            }

            if (EmailContactList != null && EmailContactList.Count > 0)
            {
                // IndexOf and Remove use EmailContactModel's equality. A fresh unselected copy is
                // inserted at the same index, so the list keeps its order and shows the entry
                // unselected.
                int index = EmailContactList.IndexOf(item);
                if (index >= 0)
                {
                    EmailContactList.Remove(item);
                    EmailContactModel emailContactModel = new()
                    {
                        Name = item.Name,
                        EmailId = item.EmailId,
                        IsSelected = false
                    };
                    EmailContactList.Insert(index, emailContactModel);
                }
            }
            return Task.CompletedTask;
        }


        /// <summary>
        /// Runs the whole contact flow on the main thread: permission check, retrieval, a model for
        /// each email, marking the current chips as selected, then the popup. Any exception resets
        /// the loading flag and hides the spinner.
        /// </summary>
        private async Task LoadContacts()
        {            
            try
            {
                ContactServiceDroid contactStatus = new(); 

                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        App.CurrentEntry?.Unfocus();
                    }
                    // Set before the permission prompt so OnShellNavigatingOut keeps the form
                    // during it. It is cleared again before the popup opens.
                    IsClickedOnLoadContacts = true;
                    bool permissionStatus = await contactStatus.CheckContactPermissionStatus();
                    AppSpinner.ShowLoading(false);
                    if (permissionStatus)
                    {
                        var ContactResponse = await contactStatus.RetrieveContactsAsync();

                        var contactList = ContactResponse as List<Contact>;
                        AppSpinner.HideLoading();

                        ContactList = contactList;
                        EmailContactList = new List<EmailContactModel>();
                    }

                    IsClickedOnLoadContacts = false;
                    // On denial the method stops here and shows no popup.
                    if (!permissionStatus)
                    {
                        await PermissionDenied();
                        return;
                    }
                    ContactList.ForEach(item =>
                    {
                        item.Emails?.ForEach(email =>
                        {
                            var contactModel = new EmailContactModel
                            {
                                Name = item.Name,
                                EmailId = email
                            };

                            EmailContactList.Add(contactModel);

                        });
                    });

                    // Marks the existing chips as selected in both lists before the popup opens,
                    // so it shows the current selection.
                    SelectedContactList?.ForEach(contactList =>
                    {
                        UpdateEmailSelection(contactList);
                    });

                    AppSpinner.HideLoading();
                    await ShowContactsPopup();
                });
            }
            catch (TaskCanceledException)
            {
                Console.WriteLine("Task was cancelled");
                IsClickedOnLoadContacts = false;
                AppSpinner.HideLoading();
           
            }

            catch (Exception ex)
            {
                AppLogger.LogException(ex);
                IsClickedOnLoadContacts = false;
                AppSpinner.HideLoading();
            }
        }


        /// <summary>
        /// Copies a selected chip's state onto the first entry with the same EmailId in
        /// EmailContactList and in FileContactList. It only ever sets the flag to true. Because of
        /// the break, a duplicate email in either list is not marked.
        /// </summary>
        private void UpdateEmailSelection(EmailContactModel contactList)
        {
            foreach (EmailContactModel contact in EmailContactList)
            {
                if (contactList.EmailId == contact.EmailId && contactList.IsSelected)
                {
                    contact.IsSelected = contactList.IsSelected;
                    break;
                }
            }
            foreach (EmailContactModel contact in FileContactList)
            {
                if (contactList.EmailId == contact.EmailId && contactList.IsSelected)
                {
                    contact.IsSelected = contactList.IsSelected;
                    break;
                }
            }
        }
        #endregion

        #region Attach Popup

        /// <summary>
        /// Presents a selectable list of available documents to the user.
        /// </summary>
        private async Task ShowAttachDocumentPopup()
        {
            // On iOS the keyboard is dismissed before the popup opens.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    App.CurrentEntry?.Unfocus();
                });
            }
            // Documents is read without a null check. With no documents the method does nothing.
            if (Documents.Count > 0)
            {
                //Attach Documents not empty then screen is default/loaded with data
                if (AttachDocuments?.Count > 0)
                {
                    // When documents are already attached, each document is preselected exactly
                    // when it is in the attached set.
                    AttachDocuments.ForEach(doc => doc.IsSelected = true);
                    Documents.ForEach(doc => doc.IsSelected = AttachDocuments.Contains(doc));
                }
                else
                {
                    // Otherwise a single document is preselected and several start unselected, for
                    // example 1 gives selected and 3 gives none. The list is then sorted by name.
                    Documents.ForEach(doc => doc.IsSelected = Documents.Count <= 1);
                    Documents = Documents.OrderBy(doc => doc.Name).ToList();
                }

                object selectedOption = new object();

                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // The popup also receives this view model.
                    selectedOption = await AppPopupInputService.ShowAdditionalDocumentsOptionalInputPopup("Select from the list below", Documents, this);

                });

                if (selectedOption is string)
                {
                    return;
                }

                // A string result means the popup was dismissed. A list result replaces the
                // attachments with its selected items.
                AttachDocuments = new ObservableCollection<DocInfo>((selectedOption as List<DocInfo>).Where(doc => doc.IsSelected == true));

                EnableDisableSendButton();

                OnScrollToBottom?.Invoke(true);
            }
        }

        #endregion

        #region Email

        /// <summary>
        /// Method for sending email on Send button click
        /// </summary>
        public async Task SendButtonTapped()
        {
            bool fieldsValid = await ValidateFields();

            try
            {
                if (fieldsValid)
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        ThreadingHelpers.InvokeOnMainThread(() =>
                        {
                            App.CurrentEntry?.Unfocus();
                        });
                    }
                    AppSpinner.ShowLoading(false);

                    string emailIdValues = EmailIdValue.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty); //Email Validation method not working as expected for email with carriage return
                    List<string> mailIdList = emailIdValues.Split(';', ',').ToList();

                    mailIdList = mailIdList.Where(x => !string.IsNullOrEmpty(x)).ToList();

                    string strMailIds = string.Join(";", mailIdList.Select(x => x));

                    Dictionary<string, string> strings = new()
                    {
                        { "DeviceType", App.DeviceType },
                        { "DeviceDensity", App.DeviceDensity },
                        { "MailSubject", SubjectValue },
                        { "MailMessage", MessageValue },
                        { "MailTo", strMailIds }
                    };

                    if (IsDocumentEmail)
                    {
                        // Document mode sends the link and address without documents or tasks.
                        // Success and failure both end with the back navigation.
                        var response = await _services.UserService.SendEmail("EmailDocumentUrl", strings, UserInfo, DocumentUrl, PropertyAddress, null, null);


                        if (response.Data)
                        {
                            await AppPopupInputService.ShowMessageOkAlertPopup("Success", "Your email has been sent.", "OK", null, true);
                        }
                        else
                        {
                            AppErrorService.AddError(response.ErrorMessage);
                            await AppErrorService.ProcessErrors();
                        }
                        await BackButtonTapped();
                    }
                    else
                    {
                        // Tasks go out only when the progress toggle is on.
                        var response = await _services.UserService.SendEmail("EmailDocumentTask", strings, UserInfo, propertyAddress: PropertyAddress, documents: AttachDocuments.ToList(), tasks: IsAttachProgress ? Tasks : null);
                        if (response.Data)
                        {
                            // The recipients are listed one per line in the confirmation. The 100
                            // ms match timeout can throw, and the outer catch receives it.
                            string subValue = Regex.Replace(strMailIds, ";", "\n", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            // Documents only gives "Document(s) Shared!", progress only gives
                            // "File Progress Shared!", and every other case gives the combined
                            // title.
                            string title = AttachDocuments.Count > 0 && !IsAttachProgress ? "Document(s) Shared!" : ((AttachDocuments.Count == 0 && IsAttachProgress) ? "File Progress Shared!" : "Document(s) and File Progress Shared!");
                            AppSpinner.HideLoading();
                            var subject = await AppPopupInputService.ShowMessageOkAlertPopup(title, $"Email has been sent to    \n" + subValue, "Exit", null, true);
                            // Leaves only if the popup returns "Exit". After a failure the page
                            // stays open with its fields intact.
                            if (subject == "Exit")
                            {
                                await BackButtonTapped();
                            }
                        }
                        else
                        {
                            AppErrorService.AddError(response.ErrorMessage);
                            await AppErrorService.ProcessErrors();
                        }
                    }
                    AppSpinner.HideLoading();
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true);
            }
        }

        /// <summary>
        /// Checks in a fixed order: To present, every address matching EmailRegX, subject, then
        /// message. The first failure sets its flag, shows one alert and returns false.
        /// </summary>
        private async Task<bool> ValidateFields()
        {
            IsMailToValid = true;
            IsMailSubjectValid = true;
            IsBriefMessageValid = true;

            if (string.IsNullOrWhiteSpace(EmailIdValue))
            {
                IsMailToValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter an email.", "OK", null, true);
                return false;
            }
            var emailIdValues = EmailIdValue.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty); //Email Validation method not working as expected for email with carriage return
            List<string> mailIdList = emailIdValues.Split(';', ',').ToList();

            mailIdList = mailIdList.Where(x => !string.IsNullOrEmpty(x)).ToList();
            foreach (string id in mailIdList)
            {
                if (!string.IsNullOrEmpty(id) && !EmailRegX().IsMatch(id.Trim()))
                {
                    IsMailToValid = false;
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert", $"Please make sure all email addresses are valid.", "OK", null, true);
                    return false;
                }
            }
            if (string.IsNullOrWhiteSpace(SubjectValue))
            {
                IsMailSubjectValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter a subject.", "OK", null, true);
                return false;
            }

            if (string.IsNullOrWhiteSpace(MessageValue))
            {
                IsBriefMessageValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter a brief message.", "OK", null, true);
                return false;
            }
            return true;
        }

        [GeneratedRegex("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\\]?)$", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
        private static partial Regex EmailRegX();

        #endregion


        /// <summary>
        /// The presence of "DocumentUrl" picks the mode. Document mode leaves Documents,
        /// AttachDocuments and Tasks unchanged. Keys are read with direct casts, so a missing key
        /// or wrong type throws into HandleUIError, and the values assigned before the failure stay
        /// set.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                if (query != null && query.Count > 0)
                {
                    if (query.TryGetValue("DocumentUrl", out object value))
                    {
                        IsDocumentEmail = (bool)query["IsDocumentEmail"];
                        DocumentUrl = (string)query["DocumentUrl"];
                        PropertyAddress = (string)query["PropertyAddress"];
                        FileContactList = (List<EmailContactModel>)query["FileContactList"];
                    }
                    else
                    {
                        Documents = (List<DocInfo>)query["Documents"];
                        AttachDocuments = (ObservableCollection<DocInfo>)query["AttachDocuments"];
                        Tasks = (List<Tasks>)query["Tasks"];
                        IsDocumentEmail = (bool)query["IsDocumentEmail"];
                        PropertyAddress = (string)query["PropertyAddress"];
                        FileContactList = (List<EmailContactModel>)query["FileContactList"];
                    }
                    // Clearing the dictionary stops these values being applied again if the same
                    // query object is delivered later.
                    query.Clear();
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true);
            }
        }
    }
}
