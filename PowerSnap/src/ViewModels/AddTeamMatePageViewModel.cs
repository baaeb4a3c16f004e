using System.Collections.ObjectModel;
using System.Reflection;
using System.Net.Mail;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Text.RegularExpressions;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using PowerSnap.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using static PowerSnap.Helpers.AppStorageHelper;
using static MoreLinq.Extensions.ForEachExtension;
using Renvetor.ELLETEC.Core.Common;
using PowerSnap.Platforms;

#if ANDROID
using PowerSnap.Droid.Helpers;
using PowerSnap.Platforms;
#elif IOS
using PowerSnap.iOS.Helpers;
#endif

namespace PowerSnap.ViewModels;

public class AddTeamMatePageViewModel : ViewModelBase, IQueryAttributable
{
    #region Private Fields
    private readonly int _collectionSize = 20;
    private InviteContact _deleteitem;
    private bool _displayNoSystemPopUp;
    private bool _isEditContact;
    private ICommand _refreshCollectionCommand;
    private ICommand _loadMoreCollectionData;
    #endregion

    #region Public Properties

    private CustomDelegateTimerCommand _goToPreviousPageCommand;
    public CustomDelegateTimerCommand GoToPreviousPageCommand
    {
        get => _goToPreviousPageCommand;
        set
        {
            if (Equals(_goToPreviousPageCommand, value)) return;
            _goToPreviousPageCommand = value;
            RaisePropertyChanged(nameof(GoToPreviousPageCommand));
        }
    }

    private CustomDelegateTimerCommand _nextButtonTappedCommand;
    public CustomDelegateTimerCommand NextButtonTappedCommand
    {
        get => _nextButtonTappedCommand;
        set
        {
            if (Equals(_nextButtonTappedCommand, value)) return;
            _nextButtonTappedCommand = value;
            RaisePropertyChanged(nameof(NextButtonTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _createTeamMateTappedCommand;
    public CustomDelegateTimerCommand CreateTeamMateTappedCommand
    {
        get => _createTeamMateTappedCommand;
        set
        {
            if (Equals(_createTeamMateTappedCommand, value)) return;
            _createTeamMateTappedCommand = value;
            RaisePropertyChanged(nameof(CreateTeamMateTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _addContactIconTappedCommand;
    public CustomDelegateTimerCommand AddContactIconTappedCommand
    {
        get => _addContactIconTappedCommand;
        set
        {
            if (Equals(_addContactIconTappedCommand, value)) return;
            _addContactIconTappedCommand = value;
            RaisePropertyChanged(nameof(AddContactIconTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _discardButtonTappedCommand;
    public CustomDelegateTimerCommand DiscardButtonTappedCommand
    {
        get => _discardButtonTappedCommand;
        set
        {
            if (Equals(_discardButtonTappedCommand, value)) return;
            _discardButtonTappedCommand = value;
            RaisePropertyChanged(nameof(DiscardButtonTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _saveButtonTappedCommand;
    public CustomDelegateTimerCommand SaveButtonTappedCommand
    {
        get => _saveButtonTappedCommand;
        set
        {
            if (Equals(_saveButtonTappedCommand, value)) return;
            _saveButtonTappedCommand = value;
            RaisePropertyChanged(nameof(SaveButtonTappedCommand));
        }
    }

    private bool _stepIStackVisible;
    public bool StepIStackVisible
    {
        get => _stepIStackVisible;
        set
        {
            if (_stepIStackVisible == value) return;
            _stepIStackVisible = value;
            RaisePropertyChanged(nameof(StepIStackVisible));
        }
    }

    private bool _stepIIStackVisible;
    public bool StepIIStackVisible
    {
        get => _stepIIStackVisible;
        set
        {
            if (_stepIIStackVisible == value) return;
            _stepIIStackVisible = value;
            RaisePropertyChanged(nameof(StepIIStackVisible));
        }
    }

    private bool _stepIIIStackVisible;
    public bool StepIIIStackVisible

    {
        get => _stepIIIStackVisible;
        set
        {
            if (_stepIIIStackVisible == value) return;
            _stepIIIStackVisible = value;
            RaisePropertyChanged(nameof(StepIIIStackVisible));
        }
    }

    private bool _enterContactDetailsVisible;
    public bool EnterContactDetailsVisible
    {
        get => _enterContactDetailsVisible;
        set
        {
            if (_enterContactDetailsVisible == value)
                return;
            _enterContactDetailsVisible = value;
            RaisePropertyChanged("EnterContactDetailsVisible");
        }
    }

    private bool _contactsListVisible;
    public bool ContactsListVisible
    {
        get => _contactsListVisible;
        set
        {
            if (_contactsListVisible == value)
                return;
            _contactsListVisible = value;
            RaisePropertyChanged(nameof(ContactsListVisible));
        }
    }

    private bool _stackVisibility;
    public bool StackVisibility
    {
        get => _stackVisibility;
        set
        {
            if (_stackVisibility == value)
                return;
            _stackVisibility = value;
            RaisePropertyChanged(nameof(StackVisibility));
        }
    }

    private List<EmailContactModel> _emailContactList;
    public List<EmailContactModel> EmailContactList
    {
        get => _emailContactList; set
        {
            if (Equals(_emailContactList, value))
            {
                return;
            }

            _emailContactList = value;
            RaisePropertyChanged(nameof(EmailContactList));
        }
    }

    private bool _isRefreshing;
    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value) return;
            _isRefreshing = value;
            RaisePropertyChanged(nameof(IsRefreshing));
        }
    }

    private bool _nextButtonEnabled;
    public bool NextButtonEnabled
    {
        get => _nextButtonEnabled;
        set
        {
            if (_nextButtonEnabled == value) return;
            _nextButtonEnabled = value;
            RaisePropertyChanged(nameof(NextButtonEnabled));
            NextButtonColor();
        }
    }

    private bool _saveButtonEnabled;
    public bool SaveButtonEnabled
    {
        get => _saveButtonEnabled;
        set
        {
            if (_saveButtonEnabled == value)
                return;
            _saveButtonEnabled = value;
            RaisePropertyChanged(nameof(SaveButtonEnabled));
            SaveButtonColor();
        }
    }

    private Action<bool> _onScrollToTop;
    public Action<bool> OnScrollToTop
    {
        get => _onScrollToTop;
        set
        {
            if (Equals(_onScrollToTop, value))
                return;
            _onScrollToTop = value;
            RaisePropertyChanged(nameof(OnScrollToTop));
        }
    }

    private string _contactCardName;
    public string ContactCardName
    {
        get => _contactCardName;
        set
        {
            if (string.Equals(_contactCardName, value, StringComparison.Ordinal))
                return;
            _contactCardName = value;
            RaisePropertyChanged(nameof(ContactCardName));
        }
    }

    private string _contactCardEmail;
    public string ContactCardEmail
    {
        get => _contactCardEmail;
        set
        {
            if (string.Equals(_contactCardEmail, value, StringComparison.Ordinal))
                return;
            _contactCardEmail = value;
            RaisePropertyChanged(nameof(ContactCardEmail));
        }
    }

    private string _contactCardContactNumber;
    public string ContactCardContactNumber
    {
        get => _contactCardContactNumber; set
        {
            if (string.Equals(_contactCardContactNumber, value, StringComparison.Ordinal))
                return;
            _contactCardContactNumber = value;
            RaisePropertyChanged(nameof(ContactCardContactNumber));
        }
    }

    private List<string> _emailsList;
    public List<string> EmailsList
    {
        get => _emailsList;
        set
        {
            if (Equals(_emailsList, value))
                return;
            _emailsList = value;
            RaisePropertyChanged(nameof(EmailsList));
        }
    }

    private List<string> _phoneNumbersList;
    public List<string> PhoneNumbersList
    {
        get => _phoneNumbersList;
        set
        {
            if (Equals(_phoneNumbersList, value))
                return;
            _phoneNumbersList = value;
            RaisePropertyChanged(nameof(PhoneNumbersList));
        }
    }

    private bool _createTeamMateButtonEnabled;
    public bool CreateTeamMateButtonEnabled
    {
        get => _createTeamMateButtonEnabled;
        set
        {
            if (_createTeamMateButtonEnabled == value) return;
            _createTeamMateButtonEnabled = value;
            RaisePropertyChanged(nameof(CreateTeamMateButtonEnabled));
        }
    }

    private bool _contactsListRefresh;

    public bool ContactsListRefresh
    {
        get => _contactsListRefresh;
        set
        {
            if (_contactsListRefresh == value) return;

            _contactsListRefresh = value;
            RaisePropertyChanged(nameof(ContactsListRefresh));
        }
    }

    private bool _phoneNumberPickerVisibility;
    public bool PhoneNumberPickerVisibility
    {
        get => _phoneNumberPickerVisibility;
        set
        {
            if (_phoneNumberPickerVisibility == value) return;
            _phoneNumberPickerVisibility = value;
            RaisePropertyChanged(nameof(PhoneNumberPickerVisibility));
        }
    }

    private bool _emailPickerVisibility;
    public bool EmailPickerVisibility
    {
        get => _emailPickerVisibility;
        set
        {
            if (_emailPickerVisibility == value) return;
            _emailPickerVisibility = value;
            RaisePropertyChanged(nameof(EmailPickerVisibility));
        }
    }

    private bool _propertyCountErrorVisible;
    public bool PropertyCountErrorVisible
    {
        get => _propertyCountErrorVisible;
        set
        {
            if (_propertyCountErrorVisible == value) return;
            _propertyCountErrorVisible = value;
            RaisePropertyChanged(nameof(PropertyCountErrorVisible));
        }
    }

    private bool _filesAvailable;

    public bool FilesAvailable
    {
        get => _filesAvailable;
        set
        {
            if (_filesAvailable == value)
                return;
            _filesAvailable = value;
            RaisePropertyChanged(nameof(FilesAvailable));
        }
    }

    private bool _fullChecked;
    public bool FullChecked
    {
        get => _fullChecked; set
        {
            if (_fullChecked == value)
            {
                return;
            }
            _fullChecked = value;
            RaisePropertyChanged(nameof(FullChecked));
            NextButtonEnabled = FullChecked;
            PropertyCountErrorVisible = false;
        }
    }

    private bool _fileChecked;
    public bool FileChecked
    {
        get => _fileChecked;
        set
        {
            if (_fileChecked == value)
            {
                return;
            }
            _fileChecked = value;
            if (_fileChecked && StepCurrentView == "StepI")
            {
                AppSpinner.ShowLoading(false);
                _ = GetFiles();
                NextButtonEnabled = FileChecked && PropertyCount > 0;
            }
            else
            {
                if (_fileChecked && StepCurrentView == "StepII")
                {
                    NextButtonEnabled = !_fileChecked;
                }
                else
                {
                    if (_fileChecked)
                    {
                        NextButtonEnabled = _fileChecked;
                    }
                }
            }
            RaisePropertyChanged(nameof(FileChecked));
            PropertyCountErrorVisible = false;
        }
    }

    private bool _deleteTapped;
    private bool DeleteTapped
    {
        get => _deleteTapped;
        set
        {
            if (_deleteTapped == value) return;
            _deleteTapped = value;
            RaisePropertyChanged(nameof(DeleteTapped));
        }
    }

    private string _buttonText;
    public string ButtonText
    {
        get => _buttonText;
        set
        {
            if (string.Equals(_buttonText, value, StringComparison.Ordinal)) return;
            _buttonText = value;
            RaisePropertyChanged(nameof(ButtonText));
        }
    }

    private string _stepCurrentView;
    public string StepCurrentView
    {
        get => _stepCurrentView;
        set
        {
            if (string.Equals(_stepCurrentView, value, StringComparison.Ordinal))
                return;
            _stepCurrentView = value;
            RaisePropertyChanged(nameof(StepCurrentView));
        }
    }

    private string _selectedEmail;
    public string SelectedEmail
    {
        get => _selectedEmail;
        set
        {
            if (string.Equals(_selectedEmail, value, StringComparison.Ordinal))
                return;
            _selectedEmail = value;
            RaisePropertyChanged(nameof(SelectedEmail));
            if (string.IsNullOrEmpty(SelectedEmail))
            {
                _selectedEmail = "Select One";
            }
            EnableDisableSaveButton();
        }
    }

    private string _selectedContact;
    public string SelectedContact
    {
        get => _selectedContact;
        set
        {
            if (string.Equals(_selectedContact, value, StringComparison.Ordinal))
                return;
            _selectedContact = value;
            RaisePropertyChanged(nameof(SelectedContact));
            if (string.IsNullOrEmpty(SelectedContact))
            {
                _selectedContact = "Select One";
            }
            EnableDisableSaveButton();
        }
    }

    private string _selectedTeamMateFilesValue;
    public string SelectedTeamMateFilesValue
    {
        get => _selectedTeamMateFilesValue;
        set
        {
            if (string.Equals(_selectedTeamMateFilesValue, value, StringComparison.Ordinal))
                return;
            _selectedTeamMateFilesValue = value;
            RaisePropertyChanged(nameof(SelectedTeamMateFilesValue));
        }
    }

    private string _selectedTeamMateDatesValue;
    public string SelectedTeamMateDatesValue
    {
        get => _selectedTeamMateDatesValue;
        set
        {
            if (string.Equals(_selectedTeamMateDatesValue, value, StringComparison.Ordinal))
                return;
            _selectedTeamMateDatesValue = value;
            RaisePropertyChanged(nameof(SelectedTeamMateDatesValue));
        }
    }

    private string _fileChipText;
    public string FileChipText
    {
        get => _fileChipText;
        set
        {
            if (string.Equals(_fileChipText, value, StringComparison.Ordinal))
                return;
            _fileChipText = value;
            RaisePropertyChanged(nameof(FileChipText));
        }
    }

    private string _dateChipText;
    public string DateChipText
    {
        get => _dateChipText;
        set
        {
            if (string.Equals(_dateChipText, value, StringComparison.Ordinal))
                return;
            _dateChipText = value;
            RaisePropertyChanged(nameof(DateChipText));
        }
    }

    private string _propertyCountErrorMsg;
    public string PropertyCountErrorMsg
    {
        get => _propertyCountErrorMsg;
        set
        {
            if (string.Equals(_propertyCountErrorMsg, value, StringComparison.Ordinal))
                return;
            _propertyCountErrorMsg = value;
            RaisePropertyChanged(nameof(PropertyCountErrorMsg));
        }
    }

    private string _currentUriStr;
    string CurrentUriStr
    {
        get => _currentUriStr;
        set
        {
            if (string.Equals(_currentUriStr, value, StringComparison.Ordinal))
                return;
            _currentUriStr = value;
            RaisePropertyChanged(nameof(CurrentUriStr));
        }
    }

    private string _fileError;
    public string FileError
    {
        get => _fileError;
        set
        {
            if (string.Equals(_fileError, value, StringComparison.Ordinal))
                return;
            _fileError = value;
            RaisePropertyChanged(nameof(FileError));
        }
    }

    private int _contactCount;
    public int ContactCount
    {
        get => _contactCount;
        set
        {
            if (_contactCount == value)
                return;
            _contactCount = value;
            RaisePropertyChanged(nameof(ContactCount));
        }
    }

    private int _propertyCount;
    public int PropertyCount
    {
        get => _propertyCount;
        set
        {
            if (_propertyCount == value)
                return;
            if (value < 0)
            {
                value = 0;
            }
            _propertyCount = value;
            RaisePropertyChanged(nameof(PropertyCount));
            if (StepCurrentView == "StepI" || StepCurrentView == "StepIII")
            {
                NextButtonEnabled = PropertyCount > 0;
            }
            else
            {
                NextButtonEnabled = false;
            }
        }
    }

    private int _selctedPropertyHeight;
    public int SelctedPropertyHeight
    {
        get => _selctedPropertyHeight;
        set
        {
            if (_selctedPropertyHeight == value)
                return;
            _selctedPropertyHeight = value;
            RaisePropertyChanged(nameof(SelctedPropertyHeight));
        }
    }

    private CustomDelegateTimerCommand<InviteContact> _editContactTappedCommand;
    public CustomDelegateTimerCommand<InviteContact> EditContactTappedCommand
    {
        get => _editContactTappedCommand;
        set
        {
            if (Equals(_editContactTappedCommand, value))
                return;
            _editContactTappedCommand = value;
            RaisePropertyChanged(nameof(EditContactTappedCommand));
        }
    }

    private CustomDelegateTimerCommand<InviteContact> _deleteContactTappedCommand;
    public CustomDelegateTimerCommand<InviteContact> DeleteContactTappedCommand
    {
        get => _deleteContactTappedCommand;
        set
        {
            if (Equals(_deleteContactTappedCommand, value))
                return;
            _deleteContactTappedCommand = value;
            RaisePropertyChanged(nameof(DeleteContactTappedCommand));
        }
    }

    private CustomDelegateTimerCommand<FileCardListResponse> _fileCardTappedCommand;
    public CustomDelegateTimerCommand<FileCardListResponse> FileCardTappedCommand
    {
        get => _fileCardTappedCommand;
        set
        {
            if (Equals(_fileCardTappedCommand, value))
                return;
            _fileCardTappedCommand = value;
            RaisePropertyChanged(nameof(FileCardTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _refreshContactsListCommand;
    public CustomDelegateTimerCommand RefreshContactsListCommand
    {
        get => _refreshContactsListCommand;
        set
        {
            if (Equals(_refreshContactsListCommand, value))
                return;
            _refreshContactsListCommand = value;
            RaisePropertyChanged(nameof(RefreshContactsListCommand));
        }
    }

    public Command EmailUnfocusedCommand { get; }

    public Command ContactNumberUnfocusedCommand { get; }

    public Command NameUnfocusedCommand { get; }

    private CustomDelegateTimerCommand _filterTappedCommand;
    public CustomDelegateTimerCommand FilterTappedCommand
    {
        get => _filterTappedCommand;
        set
        {
            if (Equals(_filterTappedCommand, value))
                return;
            _filterTappedCommand = value;
            RaisePropertyChanged(nameof(FilterTappedCommand));
        }
    }

    private CustomDelegateTimerCommand<string> _filterFilesTappedCommand;
    public CustomDelegateTimerCommand<string> FilterFilesTappedCommand
    {
        get => _filterFilesTappedCommand;
        set
        {
            if (Equals(_filterFilesTappedCommand, value))
                return;
            _filterFilesTappedCommand = value;
            RaisePropertyChanged(nameof(FilterFilesTappedCommand));
        }
    }

    private CustomDelegateTimerCommand<string> _filterDatesTappedCommand;
    public CustomDelegateTimerCommand<string> FilterDatesTappedCommand
    {
        get => _filterDatesTappedCommand;
        set
        {
            if (Equals(_filterDatesTappedCommand, value))
                return;
            _filterDatesTappedCommand = value;
            RaisePropertyChanged(nameof(FilterDatesTappedCommand));
        }
    }

    public ICommand RefreshCollectionCommand
    {
        get => _refreshCollectionCommand;
        set
        {
            if (Equals(_refreshCollectionCommand, value))
                return;
            _refreshCollectionCommand = value;
            RaisePropertyChanged(nameof(RefreshCollectionCommand));
        }
    }

    public ICommand LoadMoreCollectionData
    {
        get => _loadMoreCollectionData;
        set
        {
            if (Equals(_loadMoreCollectionData, value))
                return;
            _loadMoreCollectionData = value;
            RaisePropertyChanged(nameof(LoadMoreCollectionData));
        }
    }

    private Color _createTeamMateColor;
    public Color CreateTeamMateColor
    {
        get => _createTeamMateColor;
        set
        {
            if (Equals(_createTeamMateColor, value))
                return;
            _createTeamMateColor = value;
            RaisePropertyChanged(nameof(CreateTeamMateColor));
        }
    }

    private Color _nextButtonBgColor;
    public Color NextButtonBgColor
    {
        get => _nextButtonBgColor;
        set
        {
            if (Equals(_nextButtonBgColor, value))
                return;
            _nextButtonBgColor = value;
            RaisePropertyChanged(nameof(NextButtonBgColor));
        }
    }

    private Color _nextButtonTextColor;
    public Color NextButtonTextColor
    {
        get => _nextButtonTextColor;
        set
        {
            if (Equals(_nextButtonTextColor, value))
                return;
            _nextButtonTextColor = value;
            RaisePropertyChanged(nameof(NextButtonTextColor));
        }
    }

    private Color _saveButtonBgColor;
    public Color SaveButtonBgColor
    {
        get => _saveButtonBgColor;
        set
        {
            if (Equals(_saveButtonBgColor, value))
                return;
            _saveButtonBgColor = value;
            RaisePropertyChanged(nameof(SaveButtonBgColor));
        }
    }

    private Color _saveButtonTextColor;
    public Color SaveButtonTextColor
    {
        get => _saveButtonTextColor;
        set
        {
            if (Equals(_saveButtonTextColor, value))
                return;
            _saveButtonTextColor = value;
            RaisePropertyChanged(nameof(SaveButtonTextColor));
        }
    }

    private int _collectionViewHeight;
    public int CollectionViewHeight
    {
        get => _collectionViewHeight;
        set
        {
            if (_collectionViewHeight == value)
                return;
            _collectionViewHeight = value;
            RaisePropertyChanged(nameof(CollectionViewHeight));
        }
    }

    private InviteContact _inviteContact;
    public InviteContact InviteContact
    {
        get => _inviteContact;
        set
        {
            if (Equals(_inviteContact, value))
                return;
            _inviteContact = value;
            RaisePropertyChanged(nameof(InviteContact));
        }
    }

    private List<InviteContact> _inviteContactList;
    public List<InviteContact> InviteContactList
    {
        get => _inviteContactList;
        set
        {
            if (Equals(_inviteContactList, value))
                return;
            _inviteContactList = value;
            RaisePropertyChanged(nameof(InviteContactList));
        }
    }

    private ObservableCollection<FilterModel> _teamMateFilterDateList;
    public ObservableCollection<FilterModel> TeamMateFilterDateList
    {
        get => _teamMateFilterDateList;
        set
        {
            if (Equals(_teamMateFilterDateList, value))
                return;
            _teamMateFilterDateList = value;
            RaisePropertyChanged(nameof(TeamMateFilterDateList));
        }
    }
    private ObservableCollection<FilterModel> _teamMateFilterFileList;
    public ObservableCollection<FilterModel> TeamMateFilterFileList
    {
        get => _teamMateFilterFileList;
        set
        {
            if (Equals(_teamMateFilterFileList, value))
                return;
            _teamMateFilterFileList = value;
            RaisePropertyChanged(nameof(TeamMateFilterFileList));
        }
    }

    private ObservableCollection<FileCardListResponse> _fileList;
    public ObservableCollection<FileCardListResponse> FileList
    {
        get => _fileList;
        set
        {
            if (Equals(_fileList, value))
                return;
            _fileList = value;
            RaisePropertyChanged(nameof(FileList));
        }
    }

    private ObservableCollection<FileCardListResponse> _collectionList;
    public ObservableCollection<FileCardListResponse> CollectionList
    {
        get => _collectionList;
        set
        {
            if (Equals(_collectionList, value))
                return;
            _collectionList = value;
            RaisePropertyChanged(nameof(CollectionList));
        }
    }

    private List<FileCardListResponse> _selectedProperty;
    public List<FileCardListResponse> SelectedProperty
    {
        get => _selectedProperty;
        set
        {
            if (Equals(_selectedProperty, value))
                return;
            _selectedProperty = value;
            RaisePropertyChanged(nameof(SelectedProperty));
        }
    }

    private int _itemThreshold;
    public int ItemThreshold
    {
        get => _itemThreshold;
        set
        {
            if (_itemThreshold == value)
                return;
            _itemThreshold = value;
            RaisePropertyChanged(nameof(ItemThreshold));
        }
    }

    private int _collectionListCount;
    public int CollectionListCount
    {
        get => _collectionListCount;
        set
        {
            if (_collectionListCount == value)
                return;
            _collectionListCount = value;
            RaisePropertyChanged(nameof(CollectionListCount));
        }
    }
    #endregion

    #region ctor

    public AddTeamMatePageViewModel(
        IPowerSnapApiServices services,
        IAppSettings appSettings) : base(services, appSettings)

    {
        try
        {
            ItemThreshold = 0;
            InviteContact = new();
            InviteContactList = new();
            EmailsList = new();
            PhoneNumbersList = new();
            SelectedProperty = new();
            GetTeamMateFilterFileList();
            GetTeamMateFilterDateList();
            GoToPreviousPageCommand = new(
                    execute: GoToPreviousPageTapped,
                    canExecute: () => { return true; });

            NextButtonTappedCommand = new(
                    execute: NextButtonTapped,
                    canExecute: () => { return true; });

            NameUnfocusedCommand = new(() => { EnableDisableSaveButton(); }, () => { return true; });

            EmailUnfocusedCommand = new(() => { EnableDisableSaveButton(); }, () => { return true; });

            ContactNumberUnfocusedCommand = new(() => { EnableDisableSaveButton(); }, () => { return true; });

            CreateTeamMateTappedCommand = new(
                    execute: CreateTeamMateTapped,
                    canExecute: () => { return true; });

            AddContactIconTappedCommand = new(
                    execute: AddContactIconTappedAsync,
                    canExecute: () => { return true; });

            DiscardButtonTappedCommand = new(
                    execute: DiscardButtonTapped,
                    canExecute: () => { return true; });

            SaveButtonTappedCommand = new(
                    execute: SaveButtonTapped,
                    canExecute: () => { return true; });

            EditContactTappedCommand = new(
                    execute: EditContactTapped,
                    canExecute: (item) => { return true; });

            DeleteContactTappedCommand = new(
                    execute: DeleteContactTapped,
                    canExecute: (item) => { return true; });

            RefreshContactsListCommand = new(
                    execute: RefreshContactsList,
                    canExecute: () => { return true; });

            FilterTappedCommand = new(
                    execute: ShowFilter,
                    canExecute: () => { return !IsRefreshing; });

            FilterFilesTappedCommand = new(
                    execute: FilterFilesTapped,
                    canExecute: (item) => { return true; });

            FilterDatesTappedCommand = new(
                    execute: FilterDatesTapped,
                    canExecute: (item) => { return true; });

            RefreshCollectionCommand = new Command(execute: ExecuteRefreshCollectionCommand);

            FileCardTappedCommand = new(
                    execute: FileCardTapped,
                    canExecute: (item) => { return true; });

            LoadMoreCollectionData = new Command(execute: async () => await LoadMoreCollectionItems(),
                                                     canExecute: () => { return CollectionList?.Count != FileList?.Count; });

        }
        catch
        {
        }
    }

    public async void OnPageLoad()
    {
        string[] currentUri = Shell.Current.CurrentState.Location?.OriginalString?.Split('/');
        CurrentUriStr = string.Join("/", currentUri).ToLower();
        var searchString = "filecardoutputpage";

        var uriTail = CurrentUriStr;
        if (uriTail.Length > searchString.Length)
        {
            uriTail = uriTail[^searchString.Length..];
        }

        if (uriTail.Contains(searchString))
        {
            NextButtonEnabled = !string.IsNullOrEmpty(AddteamMateLastScreen) && AddteamMateLastScreen == "StepIII";
            NextButtonColor();
            AppSpinner.HideLoading();
        }
        else
        {
            if (AddteamMateLastScreen == "StepIII")
            {
                StepIIIStackVisible = true;
                StepCurrentView = "StepIII";
                if (SelectedProperty?.Count > 0)
                {
                    SelectedProperty.ForEach(x => x.IsSelected = false);
                }
                SelctedPropertyHeight = SelectedProperty.Count * 100;
                AddteamMateLastScreen = "";
                NextButtonEnabled = true;
                NextButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                NextButtonTextColor = (Color)Application.Current.Resources["WhiteColor"];
                AppSpinner.HideLoading();
            }
            else if (AddteamMateLastScreen == "StepII")
            {
                StepIIStackVisible = true;
                StepCurrentView = "StepII";
                AddteamMateLastScreen = "";
                AppSpinner.HideLoading();
            }
            else
            {
                AddteamMateLastScreen = "";
                await GenerateFilterChipList();
                StepIStackVisible = true;
                StepIIStackVisible = false;
                StepIIIStackVisible = false;
                StackVisibility = true;
                NextButtonEnabled = true;
                PropertyCountErrorVisible = false;
                _displayNoSystemPopUp = _services.AppCache.State.IsSystemPopUpNotDisplayed;
                PropertyCount = 0;
                PropertyCountErrorMsg = "Max files have been selected";
                CreateTeamMateColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                NextButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                NextButtonTextColor = (Color)Application.Current.Resources["WhiteColor"];
                SaveButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];

                if (TeamsSelectedTab != null && TeamsSelectedTab.Equals("File Level"))
                {
                    await GetFiles();
                }
                if (FileChecked)
                {
                    FilesAvailable = true;
                    NextButtonEnabled = false;
                }
                else
                {
                    FilesAvailable = false;
                }
                AppSpinner.HideLoading();
            }
        }
    }

    protected override async Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
    {
        if (AddteamMateLastScreen != "StepIII")
        {
            _services.AppCache.State.IsSystemPopUpNotDisplayed = _displayNoSystemPopUp;
        }
        await base.OnShellNavigatingOut(sender, args);
    }

    private async Task ShowFilter()
    {
        try
        {
            // Save default slice on first visit
            if (_services.AppCache.State.SelectedTeamMateFilesValue == null && _services.AppCache.State.SelectedTeamMateDatesValue == null)
            {
                await AppStorageHelper.SaveTeamsSelectedFiltervalue(_services
                                                                     , TeamMateFilterFileList[0].FilterValue
                                                                     , TeamMateFilterDateList[1].FilterValue);
            }

            SelectedTeamMateFilesValue = _services.AppCache.State.SelectedTeamMateFilesValue;
            SelectedTeamMateDatesValue = _services.AppCache.State.SelectedTeamMateDatesValue;

            // selecting slice from db
            TeamMateFilterFileList.FirstOrDefault(x => x.FilterValue == _services.AppCache.State.SelectedTeamMateFilesValue)?.IsSelected = true;
            TeamMateFilterDateList.FirstOrDefault(x => x.FilterValue == _services.AppCache.State.SelectedTeamMateDatesValue)?.IsSelected = true;

            var isClosed = new object();

            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                isClosed = await AppPopupInputService.ShowAddTeamMateFilterView();
            });

            // Refreshing only in case of saving the New Filter.
            if (isClosed.Equals("Close") && (SelectedTeamMateDatesValue != _services.AppCache.State.SelectedTeamMateDatesValue
                                                || SelectedTeamMateFilesValue != _services.AppCache.State.SelectedTeamMateFilesValue))
            {
                AppSpinner.ShowLoading(false);

                await AppStorageHelper.SaveTeamsSelectedFiltervalue(_services
                                                                    , SelectedTeamMateFilesValue
                                                                    , SelectedTeamMateDatesValue);
                await GenerateFilterChipList();
                await GetFiles();

                AppSpinner.HideLoading();
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    private void GetTeamMateFilterFileList()
    {
        TeamMateFilterFileList = new()
        {
            new FilterModel
            {
                Image = "Check",
                FilterText = "Open Files",
                FilterValue = "Open",
                IsSelected = false,
                AutomationId = "0"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText = "Closed Files",
                FilterValue="Closed",
                IsSelected = false,
                AutomationId ="1"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText = "Cancelled Files",
                FilterValue = "Cancelled",
                IsSelected = false,
                AutomationId = "2"
            }
        };
    }
    private void GetTeamMateFilterDateList()
    {
        TeamMateFilterDateList = new()
        {
            new FilterModel
            {
                Image = "Check",
                FilterText =  "Past 3 Months",
                FilterValue = "Past 3 Months",
                IsSelected = false,
                AutomationId = "0"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText =  "Past 6 Months",
                FilterValue = "Past 6 Months",
                IsSelected = false,
                AutomationId = "1"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText =  "Past 12 Months",
                FilterValue = "Past 12 Months",
                IsSelected = false,
                AutomationId = "2"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText = DateTime.Now.Year.ToString(),
                FilterValue = DateTime.Now.Year.ToString(),
                IsSelected = false,
                AutomationId = "3"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText = (DateTime.Now.Year-1).ToString(),
                FilterValue = (DateTime.Now.Year-1).ToString(),
                IsSelected = false,
                AutomationId = "4"
            },
            new FilterModel
            {
                Image = "Check",
                FilterText = (DateTime.Now.Year-2).ToString(),
                FilterValue = (DateTime.Now.Year-2).ToString(),
                IsSelected = false,
                AutomationId = "5"
            }

        };
    }

    private async Task GenerateFilterChipList()
    {
        if (_services.AppCache.State.SelectedTeamMateFilesValue == null && _services.AppCache.State.SelectedTeamMateDatesValue == null)
        {
            await AppStorageHelper.SaveTeamsSelectedFiltervalue(_services
                                                                 , TeamMateFilterFileList[0].FilterValue
                                                                 , TeamMateFilterDateList[1].FilterValue);
        }

        FileChipText = TeamMateFilterFileList.FirstOrDefault(x => x.FilterValue == _services.AppCache.State.SelectedTeamMateFilesValue)?.FilterText;
        DateChipText = TeamMateFilterDateList.FirstOrDefault(x => x.FilterValue == _services.AppCache.State.SelectedTeamMateDatesValue)?.FilterText;
    }

    private Task FilterFilesTapped(object obj)
    {
        foreach (var item in TeamMateFilterFileList)
        {
            if (item.FilterValue.Equals(obj))
            {
                SelectedTeamMateFilesValue = item.FilterValue;
                item.IsSelected = true;
            }
            else
            {
                item.IsSelected = false;
            }
        }
        return Task.CompletedTask;
    }

    private Task FilterDatesTapped(object obj)
    {
        foreach (var item in TeamMateFilterDateList)
        {
            if (item.FilterValue.Equals(obj))
            {
                SelectedTeamMateDatesValue = item.FilterValue;
                item.IsSelected = true;
            }
            else
            {
                item.IsSelected = false;
            }
        }
        return Task.CompletedTask;
    }

    private async void ExecuteRefreshCollectionCommand()
    {
        await GetFiles();

        IsRefreshing = false;
    }

    private Task FileCardTapped(FileCardListResponse item)
    {
        var selected = SelectedProperty;
        if (StepCurrentView == "StepI")
        {
            PropertyCountErrorVisible = false;
            if (!(item.IsSelected))
            {
                if (PropertyCount < 3)
                {
                    item.IsSelected = true;
                    selected.Add(item);
                    PropertyCount++;
                }
                else
                {
                    PropertyCountErrorVisible = true;
                }
            }
            else
            {
                selected.Remove(selected.Find(x => x.OrderRefNum == item.OrderRefNum));
                item.IsSelected = false;
                PropertyCount--;
            }
            SelectedProperty = new List<FileCardListResponse>(selected);
        }
        return Task.CompletedTask;
    }

    private async Task GetFiles()
    {
        try
        {
            _services.AppCache.State.UserInfo.DeviceInfo = new DeviceInformation
            {
                DeviceDensity = App.DeviceDensity,
                DeviceType = App.DeviceType
            };
            // Calling the combined endpoint to get the sliced files, with statuses Open (combines open and applied), Closed (combines closed and completed), Cancelled
            
            //Issue fix with populating files which have handle files
            var fileResponse = await _services.FileService.GetCombinedFiles(status: _services.AppCache.State.SelectedTeamMateFilesValue,
                                                                              period: _services.AppCache.State.SelectedTeamMateDatesValue,
                                                                              isShared: false,
                                                                              accessToken: _services.AppCache.State.AuthInfo.AccessToken,
                                                                              tenantType: _services.AppCache.State.CurrentTenantDetails.TenantType,
                                                                              _services.AppCache.State.UserInfo, null);
            
            if (fileResponse.Data.Item1 == null)
            {
                fileResponse = await _services.FileService.GetCombinedFiles(status: _services.AppCache.State.SelectedTeamMateFilesValue,
                                                                                  period: _services.AppCache.State.SelectedTeamMateDatesValue,
                                                                                  isShared: false,
                                                                                  accessToken: _services.AppCache.State.AuthInfo.AccessToken,
                                                                                  tenantType: _services.AppCache.State.CurrentTenantDetails.TenantType,
                                                                                  _services.AppCache.State.UserInfo, null);

            }

            if (fileResponse.Data.Item1 != null)
            {
                BindFilesList(fileResponse.Data.Item1);
            }
            else if (fileResponse.Data.Item2 != null)
            {
                if(fileResponse.Data.Item2.ErrorCode == "System Exception")
                {
                    AppErrorService.AddError(fileResponse.Data.Item2.ErrorDescription, ViewModelError.ErrorAction.Ignore,
                                               ViewModelError.ErrorSeverity.Error);
                }else if(fileResponse.Data.Item2.ErrorCode== "ERR_001")
                {
                    FileError = fileResponse.Data.Item2.ErrorDescription;
                    FilesAvailable = false;
                }
            }
            else if (fileResponse.ErrorMessage == "TokenExpired")
            {
                AppSpinner.HideLoading();
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                TeamsSelectedTab = "File Level";
                LastVisitedPage = "AddTeamMate";
                AddteamMateLastScreen = "StepI";
                await TokenExpiredNavigation();
            }
            
            AppSpinner.HideLoading();
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    private void BindFilesList(List<FileCardListResponse> fileCardItem)
    {
        FileList = SortByStatus(fileCardItem);
        CollectionList = new(FileList?.Take(_collectionSize).ToList());
        FilesAvailable = true;

        if (SelectedProperty?.Count > 0)
        {
            foreach (var file in CollectionList)
            {
                foreach (var prop in SelectedProperty.Where(selectedprop => file.OrderRefNum.Equals(selectedprop.OrderRefNum)))
                {
                    file.IsSelected = true;
                }
            }
        }

        PropertyCountErrorVisible = false;
        CollectionListCount = 0;

        if (CollectionList.Count > 0)
        {
            for (int i = 0; i < CollectionList.Count; i++)
            {
                CollectionList[i].AutomationId = $"{i}";
                CollectionListCount++;
            }
        }
    }

    private async Task RefreshTokenUsingBiometric(IPowerSnapApiServices _services)
    {
        bool authResult = await BiometricHelper.GetBiometricAuthResult();
        if (authResult)
        {
            if (CheckNotificationRegisterToken())
            {
                await CheckAndInsertDefaultSettings();
            }
            TrackEventDetails("biometric_success", "Biometric Success", "user_id", _services.AppCache.State.UserInfo.UserId);
            var response = await _services.LoginService.RefreshAccessToken(_services.AppCache.State.CurrentTenantDetails, _services.AppCache.State.AuthInfo.RefreshToken);
            if (!string.IsNullOrEmpty(response.Data.Item1))
            {
                var authInfo = _services.AppCache.State.AuthInfo;
                authInfo.AccessToken = response.Data.Item1;
                TrackEventDetails("refresh_token_success", "Refresh token success", "user_id", _services.AppCache.State.UserInfo.UserId);
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, true, true);
                await AppStorageHelper.SaveAuthInfo(_services, authInfo);
                await GetFiles();
                return;
            }
            else
            {
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, false);
                TrackEventDetails("refresh_token_failure", "Refresh token failure", "user_id", _services.AppCache.State.UserInfo.UserId);
            }
        }
        else
        {
            await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, true);
            TrackEventDetails("biometric_failed", "Biometric Failure", "user_id", _services.AppCache.State.UserInfo.UserId);
        }
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await NavigateToLoginConfirmationPage(_services);
        });
    }

    private Task NavigateToLoginConfirmationPage(IPowerSnapApiServices _services)
    {
        TrackEventDetails("files_tab", "Redirected to login confirmation page");
        var navigationParameter = new Dictionary<string, object>
            {
                { "LoginConfirmationEmail", _services.AppCache.State.UserInfo.Email },
                { "LoginConfirmationPhone", _services.AppCache.State.UserInfo.Phone },
                { "BiometricToggled", _services.AppCache.State.UserInfo.BiometricEnabled },
                { "FingerPrintColor", CustomTernaryOperator(_services.AppCache.State.UserInfo.EmailValidated && _services.AppCache.State.UserInfo.PhoneValidated && _services.AppCache.State.BiometricSkipped, Application.Current.Resources["backgroundColorString"].ToString(), "#808080") },
                { "IsBiometricSwitchVisible", _services.AppCache.State.UserInfo.BiometricEnabled }
            };
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            await AppNavigationService.NavigateToAsync("LoginConfirmationPage", navigationParameter, true);
        });
        return Task.CompletedTask;
    }

    private static ObservableCollection<FileCardListResponse> SortByStatus(List<FileCardListResponse> filecardlsit)
    {
        List<FileCardListResponse> open = new();
        List<FileCardListResponse> closed = new();
        List<FileCardListResponse> cancelled = new();

        // 'All' and 'Actions Required' filters both show handle and non-handle files, with Open files being sorted on top and Closed files sorted on the bottom
        // With Open being listed first to appear on the screen we are filling the Open List first.
        if (filecardlsit.Exists(x => x.OrdStatus == "Open" || x.OrdStatus == "Pending"))
        {
            open = filecardlsit.Where(x => x.OrdStatus == "Open"
                                            || x.OrdStatus == "Pending").ToList();
        }

        if (filecardlsit.Exists(x => x.OrdStatus == "Closed" || x.OrdStatus == "Completed"))
        {
            closed = filecardlsit.Where(x => x.OrdStatus == "Closed"
                                            || x.OrdStatus == "Completed").ToList();
        }

        if (filecardlsit.Exists(x => x.OrdStatus == "Cancelled"
                                        || x.OrdStatus == "Expired"
                                        || x.OrdStatus == "Declined"))
        {
            cancelled = filecardlsit.Where(x => x.OrdStatus == "Cancelled"
                                                || x.OrdStatus == "Expired"
                                                || x.OrdStatus == "Declined").ToList();
        }
        ObservableCollection<FileCardListResponse> filteredList = new(open.Concat(closed).Concat(cancelled));
        return filteredList;
    }

    private async Task NextButtonTapped()
    {
        AppSpinner.ShowLoading(false);

        switch (StepCurrentView)
        {
            case "StepI":
                StepIStackVisible = false;
                StepIIStackVisible = true;
                StepIIIStackVisible = false;
                NextButtonEnabled = false;
                StackVisibility = true;
                ContactCount = 0;
                ButtonText = "NEXT (CONFIRM SELECTIONS)";
                StepCurrentView = "StepII";
                InviteContactList = new();
                EnterContactDetailsVisible = false;
                CreateTeamMateButtonEnabled = true;
                ContactsListVisible = true;
                CreateTeamMateColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                CollectionViewHeight = 0;
                break;

            case "StepII":
                if (SelectedProperty != null || SelectedProperty.Count > 0)
                {
                    SelectedProperty.ForEach(x => x.IsSelected = false);
                }
                SelctedPropertyHeight = SelectedProperty.Count * 100;
                OnScrollToTop?.Invoke(true);
                StepIStackVisible = false;
                StepIIStackVisible = false;
                StepIIIStackVisible = true;
                EnterContactDetailsVisible = false;
                StepCurrentView = "StepIII";
                ButtonText = "SEND INVITE(S)";
                break;

            case "StepIII":
                var resp = await SendInvite();
                await TeamsNavigationPostInvite(resp);
                break;

        }

        AppSpinner.HideLoading();
    }

    private async Task TeamsNavigationPostInvite(string resp)
    {
        if (resp == null) { return; }
        if (resp.Contains("TokenExpired"))
        {
            AppSpinner.HideLoading();
            return;
        }
        if (resp.Contains("Success"))
        {
            var result = await AppPopupInputService.ShowMessageOkAlertPopup("Invite(s) Sent!",
                                                            "Invite(s) have been sent to your selected teammates.",
                                                            "Close");
            if (result == null || result.Equals("Close"))
            {
                var customScrollableHeaderList = new List<ScrollableHeaderItemModel>(2)
            {
                new ScrollableHeaderItemModel()
                {
                    Header = "Full Access".ToUpper(),
                    IsSelected = false,
                    Index = 0
                },
                new ScrollableHeaderItemModel()
                {
                    Header = "File Level".ToUpper(),
                    IsSelected = false,
                    Index =1
                }
            };
                if (customScrollableHeaderList[0].Header.Equals(CustomTernaryOperator(FullChecked, "Full Access".ToUpper(), "File Level".ToUpper())))
                {
                    customScrollableHeaderList[0].IsSelected = true;
                }
                else
                {
                    customScrollableHeaderList[1].IsSelected = true;
                }

                var navigationParameter = new Dictionary<string, object>
                {
                    {"CustomHeaderList", customScrollableHeaderList },
                    {"SelectedTab", CustomTernaryOperator(FullChecked, "Full Access".ToUpper(), "File Level".ToUpper()) }
                };

                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        // Navigate to Teams Page with the formed parameters
                        await AppNavigationService.NavigateToAsync("TeamsScreen", navigationParameter, true);
                    });

                PropertyCount = 0;
                FullChecked = false;
                FileChecked = false;
                StepIIIStackVisible = false;
                SelectedProperty = new();
                InviteContactList = new();
            }

        }
        else
        {
            await AppPopupInputService.ShowMessageOkAlertPopup("Invite(s) not Sent!",
                                                            resp,
                                                            "Close");
        }
    }

    private async Task<string> SendInvite()
    {
        try
        {

            var teammatesInviteRequest = new TeamsInviteRequest
            {
                PrimaryAgentUserId = Convert.ToInt32(_services.AppCache.State.UserInfo.UserId),
                PrimaryAgentMobileNumber = _services.AppCache.State.UserInfo.Phone,
                IsFullAccess = FullChecked,
                InviteStatus = "Pending",
                UserData = new Renvetor.ElneLia.Mobile.Core.Services.Request.UserInfoForEmail
                {
                    FirstName = _services.AppCache.State.UserInfo.FirstName,
                    LastName = _services.AppCache.State.UserInfo.LastName,
                    Email = _services.AppCache.State.UserInfo.Email,
                    Phone = _services.AppCache.State.UserInfo.Phone,
                    Company = _services.AppCache.State.UserInfo.Company,
                    CompanyName = _services.AppCache.State.UserInfo.CompanyName
                }
            };
            List<Teammate> teammateList = new();
            foreach (var item in InviteContactList)
            {
                Teammate teammateInvite = new()
                {
                    Name = item.Name,
                    Email = item.Email,
                    MobileNumber = item.ContactNumber
                };
                teammateList.Add(teammateInvite);
            }
            teammatesInviteRequest.TeamAgents = teammateList;
            if (FileChecked)
            {
                List<TeamsProperties> proplist = new();
                foreach (var item in SelectedProperty)
                {
                    TeamsProperties property = new()
                    {
                        PropertyAddress = item.PropertyAddress.PropertyAddress1,
                        OrderRefNumber = item.OrderRefNum,
                        PropertyCityStateZip = $"{item.PropertyAddress.PropertyCity},{item.PropertyAddress.PropertyState},{item.PropertyAddress.PropertyZip}"
                    };
                    proplist.Add(property);
                }
                teammatesInviteRequest.PropertyInfo = proplist;
            }
            AppSpinner.ShowLoading(false);

            var response = await _services.TeamsService.TeamAgentInvite(teammatesInviteRequest,
                                                                         App.DeviceDensity,
                                                                         App.DeviceType,
                                                                         _services.AppCache.State.UserInfo,
                                                                         _services.AppCache.State.AuthInfo.AccessToken,
                                                                         _services.AppCache.State.CurrentTenantDetails.TenantType);
            if (response.ErrorMessage == "TokenExpired")
            {
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                AddteamMateLastScreen = "StepIII";
                TeamsSelectedTab = CustomTernaryOperator(FullChecked, "Full Access", "File Level");
                LastVisitedPage = "AddTeamMate";
                await TokenExpiredNavigation();
                AppSpinner.HideLoading();
                return response.ErrorMessage;
            }
            if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                AppSpinner.HideLoading();
                return response.ErrorMessage;
            }
            AppSpinner.HideLoading();
            return response.Data.Item1?.Status;
        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
            return null;
        }
    }

    private void NextButtonColor()
    {
        if (NextButtonEnabled)
        {
            NextButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
            NextButtonTextColor = (Color)Application.Current.Resources["WhiteColor"];
        }
        else
        {
            NextButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            NextButtonTextColor = (Color)Application.Current.Resources["FeedbackSendButtonTextColor"];
        }
    }

    private void SaveButtonColor()
    {
        if (SaveButtonEnabled)
        {
            SaveButtonBgColor = (Color)Application.Current.Resources["backgroundColor"];
            SaveButtonTextColor = (Color)Application.Current.Resources["WhiteColor"];
        }
        else
        {
            SaveButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            SaveButtonTextColor = (Color)Application.Current.Resources["FeedbackSendButtonTextColor"];
        }
    }

    private async Task GoToPreviousPageTapped()
    {
        AppSpinner.ShowLoading(false);

        switch (StepCurrentView)
        {
            case "StepI":
                await GoBackTeams();
                break;

            case "StepII":
                if (FileChecked)
                {
                    PropertyCountErrorVisible = false;
                }
                if (InviteContactList.Count > 0)
                {
                    AppSpinner.HideLoading();
                    var result = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert",
                                                                             "Saved contact will be deleted",
                                                                             "Ok",
                                                                             "Cancel");
                    if (result.Equals("Cancel"))
                    {
                        return;
                    }
                    AppSpinner.ShowLoading(false);
                }
                InviteContact = new();
                InviteContactList = new();
                CreateTeamMateButtonEnabled = true;
                ContactCardName = string.Empty;
                ContactCardEmail = string.Empty;
                ContactCardContactNumber = string.Empty;
                SelectedContact = string.Empty;
                SelectedEmail = string.Empty;
                EmailPickerVisibility = false;
                PhoneNumberPickerVisibility = false;
                if (CurrentUriStr.Contains("teamsscreen"))
                {
                    StackVisibility = true;
                    StepIStackVisible = true;
                    StepIIStackVisible = false;
                    StepIIIStackVisible = false;
                    StepCurrentView = "StepI";
                    ButtonText = "NEXT (SELECT TEAMMATES)";
                    NextButtonEnabled = FullChecked || PropertyCount > 0;
                    if (SelectedProperty?.Count > 0)
                    {
                        SelectedProperty.ForEach(x => x.IsSelected = true);
                    }
                }
                else
                {
                    SelectedProperty = new();

                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        // Navigate back to the File Card Output Page with a temp list
                        await AppNavigationService.GoToAsync("FileCardOutputPage", true);
                    });

                    NextButtonEnabled = false;
                    PropertyCount = 0;
                    FileChecked = false;
                }
                break;

            case "StepIII":
                StepIStackVisible = false;
                StepIIStackVisible = true;
                AddteamMateLastScreen = string.Empty;
                StepIIIStackVisible = false;
                InviteContact = new();
                ButtonText = "NEXT (CONFIRM SELECTIONS)";
                OnScrollToTop?.Invoke(true);
                ContactsListVisible = ContactCount > 0;
                StepCurrentView = "StepII";
                NextButtonEnabled = true;
                break;
        }

        AppSpinner.HideLoading();
    }

    private async Task GoBackTeams()
    {
        if (FileChecked && PropertyCount > 0)
        {
            AppSpinner.HideLoading();
            var result = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert",
                                                                     "Your file selection(s) will be removed",
                                                                     "Ok",
                                                                     "Cancel");
            if (result == null || result.Equals("Cancel"))
            {
                return;
            }
            AppSpinner.ShowLoading(false);
            PropertyCount = 0;
        }
        CollectionList?.ForEach(x => x.IsSelected = false);
        var customScrollableHeaderList = new List<ScrollableHeaderItemModel>(2)
            {
                new ScrollableHeaderItemModel()
                {
                    Header = "Full Access".ToUpper(),
                    IsSelected = false,
                    Index = 0
                },
                new ScrollableHeaderItemModel()
                {
                    Header = "File Level".ToUpper(),
                    IsSelected = false,
                    Index =1
                }
            };
        if (customScrollableHeaderList[0].Header.Equals(CustomTernaryOperator(FullChecked, "Full Access".ToUpper(), "File Level".ToUpper())))
        {
            customScrollableHeaderList[0].IsSelected = true;
        }
        else
        {
            customScrollableHeaderList[1].IsSelected = true;
        }
        SelectedProperty = new();

        var navigationParameter = new Dictionary<string, object>
            {
                {"CustomHeaderList", customScrollableHeaderList },
                {"SelectedTab", CustomTernaryOperator(FullChecked, "Full Access".ToUpper(), "File Level".ToUpper()) }
            };

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            // Navigate to Teams Page with the formed parameters
            await AppNavigationService.NavigateToAsync("TeamsScreen", navigationParameter, true);
        });
        FullChecked = false;
        FileChecked = false;
    }

    internal async Task GoBackAction()
    {
        AddteamMateLastScreen = string.Empty;
        await GoToPreviousPageTapped();
    }

    private void EnableDisableSaveButton()
    {
        try
        {
            bool phoneIsNullOrEmpty = false;
            bool emailIsNullOrEmpty = false;
            if (!EmailPickerVisibility)
            {
                if (string.IsNullOrEmpty(ContactCardEmail?.Trim()))
                {
                    emailIsNullOrEmpty = true;
                }
            }
            if (EmailPickerVisibility)
            {
                if (string.IsNullOrEmpty(SelectedEmail) || SelectedEmail.Equals("Select One"))
                {
                    emailIsNullOrEmpty = true;
                }
            }
            if (!PhoneNumberPickerVisibility)
            {
                if (string.IsNullOrEmpty(ContactCardContactNumber?.Trim()))
                {
                    phoneIsNullOrEmpty = true;
                }
            }
            if (PhoneNumberPickerVisibility)
            {
                if (string.IsNullOrEmpty(SelectedContact) || SelectedContact.Equals("Select One"))
                {
                    phoneIsNullOrEmpty = true;
                }
            }
            if (string.IsNullOrEmpty(ContactCardName?.Trim()) || phoneIsNullOrEmpty || emailIsNullOrEmpty)
            {
                SaveButtonEnabled = false;
            }
            else
            {
                SaveButtonEnabled = true;
            }
        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
        }
    }

    private Task CreateTeamMateTapped()
    {
        if (ContactCount < 3)
        {
            EnterContactDetailsVisible = true;
            StackVisibility = false;
            SaveButtonEnabled = false;
            ContactsListVisible = false;
        }
        return Task.CompletedTask;
    }

    private async Task AddContactIconTappedAsync()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // below logiv will forcefully dismiss keyboard on addingcontact if entry is focused - its quick fix
            ThreadingHelpers.InvokeOnMainThread(() => { App.CurrentEntry?.Unfocus(); });
        }
        if (ContactCount < 3)
        {
            await LoadContacts();
        }
    }

    private async Task LoadContacts()
    {
        try
        {
            AppSpinner.ShowLoading(false);

            if (EmailContactList == null)
            {
                await FetchContactFromDevice();
            }
            if (EmailContactList?.Count > 0)
            {
                EmailContactList.ForEach(x => x.IsSelected = false);
                AppSpinner.HideLoading();
                var selectedOption = new object();
                // Show the single select email contact bottom sheet
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    selectedOption = await AppPopupInputService.ShowEmailContactsPopup("Select Contacts from the list below", EmailContactList, string.Empty, "Single");
                });
                if (selectedOption is string)
                    return;
                AppSpinner.ShowLoading(false);
                var selectedContact = (selectedOption as List<EmailContactModel>).Where(x => x.IsSelected).ToList();
                List<string> emails = selectedContact[0].EmailIdOrPhoneNumber.Where(x => x.Contains('@')).ToList();
                for (int i = 0; i < emails.Count; i++)
                {
                    emails[i] = emails[i].Split(':').LastOrDefault()?.Trim();
                }
                
                List<string> phoneNumbers = selectedContact[0].EmailIdOrPhoneNumber.Where(x => !x.Contains('@')).ToList();
                for (int i = 0; i < phoneNumbers.Count; i++)
                {
                    phoneNumbers[i] = phoneNumbers[i].Split(':').LastOrDefault()?.Trim();
                }
                EnterContactDetailsVisible = true;
                ContactCardName = selectedContact[0].Name;
                ContactCardEmail = string.Empty;
                ContactCardContactNumber = string.Empty;
                EmailsList = new();
                PhoneNumbersList = new();
                SelectedContact = string.Empty;
                SelectedEmail = string.Empty;
                switch (emails.Count)
                {
                    case 0:
                        EmailPickerVisibility = false;
                        break;
                    case 1:
                        ContactCardEmail = emails.FirstOrDefault();
                        EmailPickerVisibility = false;
                        break;
                    default:
                        emails.Insert(0, "Select One");
                        EmailsList = emails;
                        EmailPickerVisibility = true;
                        SelectedEmail = EmailsList.FirstOrDefault();
                        break;
                }
                switch (phoneNumbers.Count)
                {
                    case 0:
                        PhoneNumberPickerVisibility = false;
                        break;
                    case 1:
                        ContactCardContactNumber = phoneNumbers.FirstOrDefault();
                        PhoneNumberPickerVisibility = false;
                        break;
                    default:
                        phoneNumbers.Insert(0, "Select One");
                        PhoneNumbersList = phoneNumbers;
                        PhoneNumberPickerVisibility = true;
                        SelectedContact = PhoneNumbersList.FirstOrDefault();
                        break;
                }
                StackVisibility = false;

                if (phoneNumbers.Count == 0 || emails.Count == 0 || phoneNumbers.FirstOrDefault() == "Select One" || emails.FirstOrDefault() == "Select One")
                {
                    SaveButtonEnabled = false;
                }
                else
                {
                    SaveButtonEnabled = true;
                }

                // below is to include in Addteam mate instead of native stack
                ContactsListVisible = false;

                AppSpinner.HideLoading();
            }
            else
            {
                AppSpinner.HideLoading();
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppPopupInputService.ShowEmailContactsPopup("No Contacts", EmailContactList, string.Empty, "Single");
                });
            }
        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
        }
    }

    private void TempContactList()
    {
        var tempcontactList = EmailContactList;
        EmailContactList = new List<EmailContactModel>();
        var tempList = new List<string>();
        for (int ii = 0; ii < tempcontactList.Count; ii++)
        {
            if (ii == (tempcontactList.Count - 1))
            {
                tempList.Add(tempcontactList[ii].EmailIdorPhoneNumberStr);
                EmailContactList.Add(new()
                {
                    Name = tempcontactList[ii].Name,
                    EmailIdOrPhoneNumber = tempList,
                    IsSelected = false
                });
                tempList = new List<string>();
            }
            else if (tempcontactList[ii].Name == tempcontactList[ii + 1].Name)
            {
                tempList.Add(tempcontactList[ii].EmailIdorPhoneNumberStr);
            }
            else
            {
                tempList.Add(tempcontactList[ii].EmailIdorPhoneNumberStr);
                EmailContactList.Add(new()
                {
                    Name = tempcontactList[ii].Name,
                    EmailIdOrPhoneNumber = tempList,
                    IsSelected = false
                });
                tempList = new List<string>();
            }
        }
    }

    private async Task FetchContactFromDevice()
    {
        List<Contact> contactList = new();
        ContactServiceDroid contactStatus = new();
        var permitted = await contactStatus.CheckContactPermissionStatus();
        if (!permitted)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && _displayNoSystemPopUp)
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Access Denied!",
                    "You have denied access to the contact permission earlier. Please navigate to app settings and enable it.",
                    "OK");
                });
            }
            else if (!_displayNoSystemPopUp)
            {
                _displayNoSystemPopUp = true;
            }
            AppSpinner.HideLoading();
            return;
        }

        var data = await contactStatus.RetrieveContactsAsync();
        contactList = data as List<Contact>;

        EmailContactList = new();
        if (contactList == null || contactList.Count == 0)
        {
            AppSpinner.HideLoading();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppPopupInputService.ShowEmailContactsPopup("No Contacts", contactList, string.Empty, "Single");
            });
            return;
        }

        foreach (Contact item in contactList)
        {
            // This is done to retain multiple numbers and emails of the same name.
            AddPhoneEmailContact(item);
        }

        EmailContactList = EmailContactList.OrderBy(p => p.Name).ToList();
        // To seperately consider Multiple number for the same contact
        TempContactList();
    }

    private void AddPhoneEmailContact(Contact item)
    {
        for (var i = 0; i < item.PhoneNumbers?.Length; i++)
        {
            if (string.IsNullOrEmpty(item.PhoneNumbers[i])) { continue; }
            EmailContactModel emailContactNumber = new()
            {
                Name = item.Name
            };

            item.PhoneNumbers[i] = PhoneNumberFormatter(item.PhoneNumbers[i]);

            emailContactNumber.EmailIdorPhoneNumberStr = item.Contacttype switch
            {
                1 => $"Home: {item.PhoneNumbers[i]}",
                2 => $"Mobile: {item.PhoneNumbers[i]}",
                3 => $"Work: {item.PhoneNumbers[i]}",
                12 => $"Main: {item.PhoneNumbers[i]}",
                _ => $"Default: {item.PhoneNumbers[i]}"
            };

            // Adding to the Main contact display only the defined set of contacts
            if (!emailContactNumber.EmailIdorPhoneNumberStr.Contains("Default"))
            {
                EmailContactList.Add(emailContactNumber);
            }
        }

        foreach (var email in item.Emails ?? Array.Empty<string>())
        {
            if (string.IsNullOrEmpty(email)) { continue; }
            EmailContactModel emailContactEmail = new()
            {
                Name = item.Name,

                EmailIdorPhoneNumberStr = item.Contacttype switch
                {
                    1 => $"Home: {email}",
                    2 => $"Work: {email}",
                    _ => $"Default: {email}",
                }
            };

            // Adding to the Main contact display only the defined set of contacts
            if (!emailContactEmail.EmailIdorPhoneNumberStr.Contains("Default"))
            {
                EmailContactList.Add(emailContactEmail);
            }
        }
    }

    private static string CustomTernaryOperator(bool condition, string trueValue, string falseValue)
    {
        return condition ? trueValue : falseValue;
    }

    private static string PhoneNumberFormatter(string contact)
    {
        contact = Regex.Replace(contact, @"[^\d]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100));

        if (!string.IsNullOrEmpty(contact) && contact.Length < 10)
        {
            if (contact.Length == 4)
            {
                contact = $"({contact[..3]}) {contact[3]}";
            }
            else if (!string.IsNullOrEmpty(contact) && Regex.Replace(contact, @"[^\d]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100)).Length == 6 && contact.Length == 7)
            {
                contact = $"({contact[..3]}) {contact.Substring(3, 3)}-{contact[6]}";
            }

            if (!string.IsNullOrEmpty(contact) && contact.Length == 11 && contact.Length == 10)
            {
                contact = $"({contact[..3]}) {contact.Substring(3, 3)}";
            }
            else if (contact.Length == 6)
            {
                contact = Regex.Replace(contact, @"[^\d]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100));
            }
        }
        else if (!string.IsNullOrEmpty(contact) && contact.Length >= 10)
        {
            contact = $"({contact[..3]}) {contact.Substring(3, 3)}-{contact[6..]}";
        }
        else if (string.IsNullOrEmpty(Regex.Replace(contact, @"[^\d]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100))))
        {
            contact = string.Empty;
        }

        return contact;
    }

    private async Task DeleteContactTapped(InviteContact item)
    {
        if (DeleteTapped)
        {
            return;
        }
        DeleteTapped = true;
        var result = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Delete Contact?",
                                                                "This contact will be permanently deleted from your Teammate list",
                                                                "Delete",
                                                                "Cancel",
                                                                true);
        if (result.Equals("Cancel"))
        {
            DeleteTapped = false;
            return;
        }
        InviteContactList.Remove(item);
        ContactCount--;
        NextButtonEnabled = ContactCount != 0;
        CreateTeamMateButtonEnabled = ContactCount < 3;
        CreateTeamMateColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
        ContactsListRefresh = true;
        CollectionViewHeight = 130 * InviteContactList.Count;
        DeleteTapped = false;
    }

    private Task EditContactTapped(InviteContact item)
    {
        EnterContactDetailsVisible = true;
        SaveButtonEnabled = true;
        ContactsListVisible = false;
        StackVisibility = false;
        ContactCardName = item.Name;
        ContactCardEmail = item.Email;
        ContactCardContactNumber = item.ContactNumber;
        _isEditContact = true;
        _deleteitem = item;
        return Task.CompletedTask;
    }

    private async Task SaveButtonTapped()
    {
        try
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ThreadingHelpers.InvokeOnMainThread(() => { App.CurrentEntry?.Unfocus(); });
                WeakReferenceMessenger.Default.Send(string.Empty, "UnFocusPicker");
            }

            InviteContact.Name = ContactCardName;
            InviteContact.Email = CustomTernaryOperator(EmailPickerVisibility, SelectedEmail, ContactCardEmail);
            InviteContact.ContactNumber = CustomTernaryOperator(PhoneNumberPickerVisibility, SelectedContact, ContactCardContactNumber);
            string validationMessage = ValidateEntry();

            if (!string.IsNullOrEmpty(validationMessage))
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validationMessage, "Ok");
                return;
            }
            int index = InviteContactList.Count;

            // Check if self number is entered - Self invitation is not allowed
            if (InviteContact.ContactNumber.Trim() == _services.AppCache.State.UserInfo.Phone)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Mobile number matches your profile. Self invitations not allowed.", "Ok");
                return;
            }
            AppSpinner.ShowLoading(false);

            // Call to API check for valid email id and phone.   Invite: Valid - Pending, Invalid - Invalid Status  Response Message should be shown with OK
            var validateAgentAccessRequest = new TeamsValidateAgentAccessRequest
            {
                PrimaryAgentUserId = Convert.ToInt32(_services.AppCache.State.UserInfo.UserId),
                TeamAgents = new()
                {
                    Name = InviteContact.Name,
                    MobileNumber = InviteContact.ContactNumber,
                    Email = InviteContact.Email
                },
                IsFullAccess = FullChecked
            };
            if (FileChecked)
            {
                List<TeamsProperties> proplist = new();
                foreach (var item in SelectedProperty)
                {
                    TeamsProperties property = new()
                    {
                        PropertyAddress = item.PropertyAddress.PropertyAddress1,
                        OrderRefNumber = item.OrderRefNum
                    };
                    proplist.Add(property);
                }
                validateAgentAccessRequest.PropertyInfo = proplist;
            }
            var validateAgent = await _services.TeamsService.TeamsValidateAgentAccess(validateAgentAccessRequest,
                                                                                        App.DeviceDensity,
                                                                                        App.DeviceType,
                                                                                        _services.AppCache.State.UserInfo,
                                                                                        _services.AppCache.State.AuthInfo.AccessToken,
                                                                                        _services.AppCache.State.CurrentTenantDetails.TenantType);
            if (validateAgent.ErrorMessage == "TokenExpired")
            {
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                AddteamMateLastScreen = "StepII";
                TeamsSelectedTab = CustomTernaryOperator(FullChecked, "Full Access", "File Level");
                LastVisitedPage = "AddTeamMate";
                await TokenExpiredNavigation();
                AppSpinner.HideLoading();
                return;
            }
            if (!string.IsNullOrEmpty(validateAgent.ErrorMessage))
            {
                AppSpinner.HideLoading();
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validateAgent.ErrorMessage, "Ok");

                return;
            }
            if (!validateAgent.Data.Item1.IsValidInvite)
            {
                AppSpinner.HideLoading();
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validateAgent.Data.Item1.ResponseMessage, "Ok");
                await DiscardButtonTapped();
                return;
            }
            AppSpinner.HideLoading();
            //To check if duplicated contact is added
            foreach (var con in InviteContactList ?? new())
            {
                if (_isEditContact && Equals(con, _deleteitem))
                {
                    continue;
                }
                if ((InviteContact.Email.ToLower()).Equals(con?.Email.ToLower()))
                {
                    if (InviteContact.ContactNumber.Equals(con?.ContactNumber))
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Duplicate contact!", "Ok");
                        return;
                    }
                }
            }
            //Support Edit here
            if (_isEditContact)
            {
                index = InviteContactList.FindIndex(x => x.Name == _deleteitem.Name && x.Email == _deleteitem.Email && x.ContactNumber == _deleteitem.ContactNumber);
                InviteContactList.Remove(_deleteitem);
                _isEditContact = false;
                ContactCount--;
            }

            InviteContactList.Insert(index, InviteContact);
            ContactCount++;
            CollectionViewHeight = 130 * ContactCount;
            ContactsListRefresh = true;
            NextButtonEnabled = true;
            CreateTeamMateButtonEnabled = ContactCount < 3;
            CreateTeamMateColor = (ContactCount < 3) ? Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString()) : (Color)Application.Current.Resources["AppDisabledColor"];

            await DiscardButtonTapped();
        }
        catch (Exception e)
        {
            AppLogger.LogException(e);
        }
    }

    /// <summary>The step (StepI, StepII or StepIII) to return to after a sign-in or a one-time code.</summary>
    public string AddteamMateLastScreen { get; set; }

    /// <summary>The Teams tab (Full Access or File Level) the invite is for.</summary>
    public string TeamsSelectedTab { get; set; }

    /// <summary>
    /// After the one-time code the flow comes back to this page, which reopens the remembered step.
    /// </summary>
    private void TeamScreenNavigation()
    {
        LastVisitedPage = "AddTeamMate";
    }

    private async Task TokenExpiredNavigation()
    {
        var authState = AuthManager.GetAuthState();
        if (authState == AuthState.Valid)
        {
            await NavigateToOtpPage("TeamScreen", false);
            TeamScreenNavigation();
        }
        else if (authState == AuthState.Expired)
        {
            var bioMetricStatus = BiometricHelper.GetBiometricStatus();
            if (!_services.AppCache.State.IsEmailChanged
                    && !_services.AppCache.State.IsPhoneChanged
                        && bioMetricStatus == BiometricStatus.Allowed
                            && _services.AppCache.State.BiometricSkipped)
            {
                AppSpinner.ShowLoading(false);
                await RefreshTokenUsingBiometric(_services);
                AppSpinner.HideLoading();
            }
            else
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await NavigateToLoginConfirmationPage(_services);
                });
            }
        }
    }

    private Task DiscardButtonTapped()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ThreadingHelpers.InvokeOnMainThread(() => { App.CurrentEntry?.Unfocus(); });
            WeakReferenceMessenger.Default.Send(string.Empty, "UnFocusPicker");
        }
        EnterContactDetailsVisible = false;
        StackVisibility = true;
        ContactsListVisible = ContactCount > 0;
        EmailPickerVisibility = false;
        PhoneNumberPickerVisibility = false;
        InviteContact = new();
        SelectedContact = string.Empty;
        SelectedEmail = string.Empty;
        PhoneNumbersList = new();
        EmailsList = new();
        ContactCardName = string.Empty;
        ContactCardEmail = string.Empty;
        ContactCardContactNumber = string.Empty;
        if (_isEditContact)
        {
            _isEditContact = false;
            _deleteitem = new();
        }
        return Task.CompletedTask;
    }

    private Task RefreshContactsList()
    {
        InviteContactList = new List<InviteContact>(InviteContactList);
        ContactsListRefresh = false;
        return Task.CompletedTask;
    }

    private string ValidateEntry()
    {
        if (!string.IsNullOrEmpty(InviteContact.Email.Trim()) && !ValidationHelpers.IsValidEmail(InviteContact.Email.Trim()))
        {
            return "Enter valid Email ID";
        }
        else if (!string.IsNullOrEmpty(InviteContact.ContactNumber.Trim()) && !ValidationHelpers.IsValidPhoneNumber(InviteContact.ContactNumber.Trim()))
        {
            return "Enter valid Mobile Number";
        }
        return null;
    }

    private Task LoadMoreCollectionItems()
    {
        try
        {
            int skip = 0;
            skip = CollectionList.Count;

            var collection = new List<FileCardListResponse>(FileList.Skip(skip).Take(_collectionSize).ToList());

            foreach (var item in collection)
            {
                CollectionList.Add(item);
                item.AutomationId = $"{CollectionListCount}";
                CollectionListCount++;
            }

            if (SelectedProperty?.Count > 0)
            {
                foreach (var file in CollectionList)
                {
                    foreach (var prop in SelectedProperty.Where(selectedprop => file.OrderRefNum.Equals(selectedprop.OrderRefNum)))
                    {
                        file.IsSelected = true;
                    }
                }
                NextButtonEnabled = SelectedProperty.Count > 0;
            }
        }
        catch (Exception e)
        {
            HandleUIError(e);
        }
        return Task.CompletedTask;
    }
    #endregion

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (query != null)
            {
                if (query.Count > 0)
                {
                    StepCurrentView = (string)query["StepCurrentView"];
                    NextButtonEnabled = (bool)query["NextButtonEnabled"];
                    FileChecked = (bool)query["FileChecked"];
                    FullChecked = (bool)query["FullChecked"];
                    ButtonText = (string)query["ButtonText"];
                    if (query.TryGetValue("SelectedFile", out _))
                    {
                        NextButtonEnabled = false;
                        StepIStackVisible = (bool)query["StepI_StackVisible"];
                        StepIIStackVisible = (bool)query["StepII_StackVisible"];
                        StepIIIStackVisible = (bool)query["StepIII_StackVisible"];
                        StackVisibility = (bool)query["StackVisibility"];
                        ContactCount = (int)query["ContactCount"];
                        InviteContactList = (List<InviteContact>)query["InviteContactList"];
                        EnterContactDetailsVisible = (bool)query["EnterContactDetailsVisible"];
                        CreateTeamMateButtonEnabled = (bool)query["CreateTeamMateButtonEnabled"];
                        ContactsListVisible = (bool)query["ContactsListVisible"];
                        CreateTeamMateColor = (Color)query["CreateTeamMateColor"];
                        CollectionViewHeight = 0;

                        var file = (FileCardListResponse)query["SelectedFile"];
                        SelectedProperty.Add(file);
                        PropertyCount = 1;
                    }
                    query.Clear();
                }
            }
        }
        catch (Exception e)
        {
            HandleUIError(e);
        }
    }
}
