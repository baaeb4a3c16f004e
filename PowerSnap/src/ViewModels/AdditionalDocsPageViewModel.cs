using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using MoreLinq;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Platform;
using Application = Microsoft.Maui.Controls.Application;
using Command = Microsoft.Maui.Controls.Command;
using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;
#if !__IOS__
using Android.App;
using PowerSnap.Platforms;
#elif __IOS__ || MACCATALYST
using UIKit;
using PowerSnap.Platforms;
using Foundation;
#endif

namespace PowerSnap.ViewModels;

public class AdditionalDocsPageViewModel : ViewModelBase
{
    private string _chipText = string.Empty;
    string? _operationName;
    bool _displayNoSystemPopUp;

    private CustomDelegateTimerCommand _openContactCommand;

    public CustomDelegateTimerCommand OpenContactCommand
    {
        get => _openContactCommand;
        set
        {
            if (Equals(_openContactCommand, value)) return;
            _openContactCommand = value;
            RaisePropertyChanged(nameof(OpenContactCommand));
        }
    }
    public ICommand EmailUnfocusedCommand { get; }
    public ICommand SubjectUnfocusedCommand { get; }
    public ICommand MessageUnfocusedCommand { get; }

    private CustomDelegateTimerCommand _sendButtonTappedCommand;

    public CustomDelegateTimerCommand SendButtonTappedCommand
    {
        get => _sendButtonTappedCommand;
        set
        {
            if (Equals(_sendButtonTappedCommand, value)) return;
            _sendButtonTappedCommand = value;
            RaisePropertyChanged(nameof(SendButtonTappedCommand));
        }
    }

    private CustomDelegateTimerCommand _attachTappedCommand;

    public CustomDelegateTimerCommand AttachTappedCommand
    {
        get => _attachTappedCommand;
        set
        {
            if (Equals(_attachTappedCommand, value)) return;
            _attachTappedCommand = value;
            RaisePropertyChanged(nameof(AttachTappedCommand));
        }
    }

    public CustomDelegateTimerCommand<DocInfo> RemoveAdditionalDocCellCommand { get; }

    public CustomDelegateTimerCommand GoToPreviousPageCommand { get; }

    private ObservableCollection<DocInfo>? _attachDocuments;

    public ObservableCollection<DocInfo>? AttachDocuments
    {
        get => _attachDocuments;
        set
        {
            if (Equals(_attachDocuments, value)) return;
            _attachDocuments = value; RaisePropertyChanged(nameof(AttachDocuments));
        }
    }

    private Action<bool> _onScrollToBottom;

    public Action<bool> OnScrollToBottom
    {
        get => _onScrollToBottom;
        set
        {
            if (Equals(_onScrollToBottom, value)) return;
            _onScrollToBottom = value; RaisePropertyChanged(nameof(OnScrollToBottom));
        }
    }

    List<EmailContactModel> _emailConcatList;

    private CustomDelegateTimerCommand<EmailContactModel>? _dismissSelectedContactCommand;

    public CustomDelegateTimerCommand<EmailContactModel>? DismissSelectedContactCommand
    {
        get => _dismissSelectedContactCommand;
        set
        {
            if (Equals(_dismissSelectedContactCommand, value)) return;

            _dismissSelectedContactCommand = value;
            RaisePropertyChanged(nameof(DismissSelectedContactCommand));
        }
    }
    private ICommand? _emailIdEnterUnfocusedCommand;

    public ICommand? EmailIdEnterUnfocusedCommand
    {
        get => _emailIdEnterUnfocusedCommand;
        set
        {
            if (Equals(_emailIdEnterUnfocusedCommand, value)) return;

            _emailIdEnterUnfocusedCommand = value;
            RaisePropertyChanged(nameof(EmailIdEnterUnfocusedCommand));
        }
    }
    private ICommand? _emailIdEnterTextChangedCommand;

    public ICommand? EmailIdEnterTextChangedCommand
    {
        get => _emailIdEnterTextChangedCommand;
        set
        {
            if (Equals(_emailIdEnterTextChangedCommand, value)) return;

            _emailIdEnterTextChangedCommand = value;
            RaisePropertyChanged(nameof(EmailIdEnterTextChangedCommand));
        }
    }

    private ICommand _refreshCollectionCommand;

    public ICommand RefreshCollectionCommand
    {
        get => _refreshCollectionCommand;
        set
        {
            if (Equals(_refreshCollectionCommand, value)) return;
            _refreshCollectionCommand = value;
            RaisePropertyChanged(nameof(RefreshCollectionCommand));
        }
    }

    EmailContactModel _emailContactModel;
    bool _isChipVisible;

    public bool IsChipVisible
    {
        get => _isChipVisible;
        set
        {
            if (_isChipVisible == value) return;

            _isChipVisible = value;
            RaisePropertyChanged(nameof(IsChipVisible));
        }
    }

    bool _refreshSelectedContacts;

    public bool RefreshSelectedContacts
    {
        get => _refreshSelectedContacts;
        set
        {
            if (_refreshSelectedContacts == value) return;

            _refreshSelectedContacts = value;
            RaisePropertyChanged(nameof(RefreshSelectedContacts));
        }
    }

    private readonly List<EmailContactModel> _selectedEnteredEmailList;

    private List<EmailContactModel> _selectedContactList;

    public List<EmailContactModel> SelectedContactList
    {
        get => _selectedContactList;
        set
        {
            if (Equals(_selectedContactList, value)) return;

            _selectedContactList = value;
            RaisePropertyChanged(nameof(SelectedContactList));
        }
    }

    public string ChipText
    {
        get => _chipText;
        set
        {
            if (string.Equals(_chipText, value, StringComparison.Ordinal)) return;

            _chipText = value;
            RaisePropertyChanged(nameof(ChipText));
        }
    }

    private string? _emailIdValue;

    public string? EmailIdValue
    {
        get => _emailIdValue;
        set
        {
            if (string.Equals(_emailIdValue, value, StringComparison.Ordinal)) return;

            _emailIdValue = value;
            RaisePropertyChanged(nameof(EmailIdValue));
        }
    }

    private string? _subjectValue;

    public string? SubjectValue
    {
        get => _subjectValue;
        set
        {
            if (string.Equals(_subjectValue, value, StringComparison.Ordinal)) return;

            _subjectValue = value;
            RaisePropertyChanged(nameof(SubjectValue));
        }
    }

    private string? _messageValue;

    public string? MessageValue
    {
        get => _messageValue;
        set
        {
            if (string.Equals(_messageValue, value, StringComparison.Ordinal)) return;

            _messageValue = value;
            RaisePropertyChanged(nameof(MessageValue));
        }
    }

    private bool _isSaveBtnEnabled;

    public bool IsSaveBtnEnabled
    {
        get => _isSaveBtnEnabled;
        set
        {
            if (_isSaveBtnEnabled == value) return;
            _isSaveBtnEnabled = value;
            RaisePropertyChanged(nameof(IsSaveBtnEnabled));
        }
    }

    private Color _saveButtonBgColor;

    public Color SaveButtonBgColor
    {
        get => _saveButtonBgColor;
        set
        {
            if (Equals(_saveButtonBgColor, value)) return;
            _saveButtonBgColor = value;
            RaisePropertyChanged(nameof(SaveButtonBgColor));
        }
    }

    private bool _isMailToValid;

    public bool IsMailToValid
    {
        get => _isMailToValid;
        set
        {
            if (_isMailToValid == value) return;
            _isMailToValid = value;
            RaisePropertyChanged(nameof(IsMailToValid));
        }
    }

    private bool _isMailSubjectValid;

    public bool IsMailSubjectValid
    {
        get => _isMailSubjectValid;
        set
        {
            if (_isMailSubjectValid == value) return;
            _isMailSubjectValid = value;
            RaisePropertyChanged(nameof(IsMailSubjectValid));
        }
    }

    private bool _isBriefMessageValid;

    public bool IsBriefMessageValid
    {
        get => _isBriefMessageValid;
        set
        {
            if (_isBriefMessageValid == value) return;
            _isBriefMessageValid = value;
            RaisePropertyChanged(nameof(IsBriefMessageValid));
        }
    }

    private Renvetor.ElneLia.Mobile.Models.User? _userInfo;

    public Renvetor.ElneLia.Mobile.Models.User? UserInfo
    {
        get => _userInfo;
        set
        {
            if (Equals(_userInfo, value)) return;
            _userInfo = value;
            RaisePropertyChanged(nameof(UserInfo));
        }
    }

    private List<DocInfo>? _documents;

    public List<DocInfo>? Documents
    {
        get => _documents;
        set
        {
            if (Equals(_documents, value)) return;
            _documents = value;
            RaisePropertyChanged(nameof(Documents));
        }
    }

    private List<Contact>? _contactList;

    public List<Contact>? ContactList
    {
        get => _contactList;
        set
        {
            if (Equals(_contactList, value)) return;
            _contactList = value;
            RaisePropertyChanged(nameof(ContactList));
        }
    }

    private List<string>? _emailArray;

    public List<string>? EmailArray
    {
        get => _emailArray;
        set
        {
            if (Equals(_emailArray, value)) return;
            _emailArray = value;
            RaisePropertyChanged(nameof(EmailArray));
        }
    }

    private List<EmailContactModel>? _emailContactList;

    public List<EmailContactModel>? EmailContactList
    {
        get => _emailContactList;
        set
        {
            if (Equals(_emailContactList, value)) return;
            _emailContactList = value;
            RaisePropertyChanged(nameof(EmailContactList));
        }
    }

    private bool _isClickedOnLoadContacts;

    public bool IsClickedOnLoadContacts
    {
        get => _isClickedOnLoadContacts;
        set
        {
            if (_isClickedOnLoadContacts == value) return;
            _isClickedOnLoadContacts = value;
            RaisePropertyChanged(nameof(IsClickedOnLoadContacts));
        }
    }

    public AdditionalDocsPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
    {
        MessageUnfocusedCommand =
            new Command(EnableDisableSaveButton, () => true);

        SubjectUnfocusedCommand =
            new Command(EnableDisableSaveButton, () => true);

        EmailUnfocusedCommand =
            new Command(EnableDisableSaveButton, () => true);

        SendButtonTappedCommand =
            new CustomDelegateTimerCommand(SendButtonTapped, () => true);

        OpenContactCommand =
            new CustomDelegateTimerCommand(LoadContacts, () => true);

        AttachTappedCommand =
            new CustomDelegateTimerCommand(ShowAttachDocumentPopup, () => true);

        RemoveAdditionalDocCellCommand =
            new CustomDelegateTimerCommand<DocInfo>(AdditionalAttachedCellRemoveAction, item => true);

        GoToPreviousPageCommand =
            new CustomDelegateTimerCommand(() => AppNavigationService.GoBackAsync(true), () => true);

        RefreshCollectionCommand = new Command(ExecuteRefreshCollectionCommand);

        EmailIdEnterUnfocusedCommand = new Command(EmailIdEnterUnfocused, () => true);

        EmailIdEnterTextChangedCommand = new Command(EmailIdEnterTextChanged, () => true);

        DismissSelectedContactCommand =
            new CustomDelegateTimerCommand<EmailContactModel>(DismissSelectedContact, item => true);

        SelectedContactList = new List<EmailContactModel>();
        _selectedEnteredEmailList = new List<EmailContactModel>();
        _emailConcatList = new List<EmailContactModel>();
    }

    private async void EmailIdEnterTextChanged()
    {
        await EmailIdEnterCompleted("Other");
    }

    private async void EmailIdEnterUnfocused()
    {
        await EmailIdEnterCompleted("Enter");
    }

    protected override Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
    {
        if (!IsClickedOnLoadContacts)
        {
            AppLogger.SetScreenAndClassName("AdditionalDocs Screen", "AdditionalDocsPageViewModel");
            _displayNoSystemPopUp = _services.AppCache.State.IsSystemPopUpNotDisplayed;
            UserInfo = _services.AppCache.State.UserInfo;

            AttachDocuments = new ObservableCollection<DocInfo>();
            IsChipVisible = false;
            Documents = _services.AppCache.State.CompanyDocList?.ToList();
            if (Documents != null && Documents.Count > 0)
            {
                var count = 0;
                foreach (var document in Documents)
                {
                    document.AutomationId = count.ToString();
                    count++;
                }
            }

            SubjectValue = "Courtesy of " + UserInfo?.FirstName + " " + UserInfo?.LastName;
            EnableDisableSaveButton();
        }
        return base.OnShellNavigatingIn(sender, args);
    }

    protected override Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
    {
        if (!IsClickedOnLoadContacts)
        {
            EmailArray = null;
            EmailIdValue = string.Empty;
            SubjectValue = string.Empty;
            MessageValue = string.Empty;
            IsChipVisible = false;
            Documents = null;
            AttachDocuments?.Clear();
            _selectedContactList.Clear();
            _selectedEnteredEmailList.Clear();
            _emailConcatList.Clear();
            RefreshSelectedContacts = true;
            _services.AppCache.State.IsSystemPopUpNotDisplayed = _displayNoSystemPopUp;
            _services.AppCache.Save();
        }
        return base.OnShellNavigatingOut(sender, args);
    }

    Task DismissSelectedContact(EmailContactModel item)
    {
        if (_selectedContactList != null)
        {
            _selectedContactList.Remove(item);
            _selectedEnteredEmailList.Remove(item);
            _emailConcatList.Remove(item);
            EmailIdValue = StringHelpers.ReplaceLast(EmailIdValue, item.EmailId + ";", string.Empty);
            RefreshSelectedContacts = true;
        }

        if (EmailContactList != null && EmailContactList.Count > 0)
        {
            var indexOfItem = EmailContactList.IndexOf(item);
            if (indexOfItem >= 0)
            {
                EmailContactList.Remove(item);
                var item1 = new EmailContactModel
                {
                    Name = item.Name, EmailId = item.EmailId, IsSelected = false
                };
                EmailContactList.Insert(indexOfItem, item1);
            }
        }

        return Task.CompletedTask;
    }

    async Task EmailIdEnterCompleted(string item)
    {
        if (ChipText.StartsWith(';') || ChipText.StartsWith(",") || ChipText.StartsWith(' '))
        {
            ChipText = ChipText.Replace(";", "").Replace(",", "").Trim();
        }

        if (string.IsNullOrEmpty(ChipText))
        {
            return;
        }

        if (item.Equals("Other"))
        {
            if (ChipText.EndsWith(';') || ChipText.EndsWith(",") || ChipText.EndsWith(' '))
            {
                _emailContactModel = new EmailContactModel
                {
                    EmailId = ChipText.Replace(";", "").Replace(",", "").Trim(),
                    IsValidEmail = CustomTernaryOperator(!ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()),
                            (Color)Application.Current.Resources["RedColor"],
                            (Color)Application.Current.Resources["BlackColor"])
                };
                await CreateChip();
            }
        }
        else
        {
            _emailContactModel = new EmailContactModel
            {
                EmailId = ChipText,
                IsValidEmail = CustomTernaryOperator(!ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()),
                    (Color)Application.Current.Resources["RedColor"],
                    (Color)Application.Current.Resources["BlackColor"])
            };
            await CreateChip();
        }
    }

    async Task CreateChip()
    {
        if (SelectedContactList.Count < 10)
        {
            SelectedContactList.Insert(0, _emailContactModel);
            _selectedEnteredEmailList.Add(_emailContactModel);
            _emailConcatList.Add(_emailContactModel);
            IsChipVisible = true;
            EmailIdValue ??= string.Empty;
            EmailIdValue = ChipText.Replace(";", "").Replace(",", "").Trim() + ";" + EmailIdValue;
            RefreshSelectedContacts = true;
            ChipText = string.Empty;
        }
        else
        {
            ChipText = string.Empty;
            await AppPopupInputService.ShowMessageOkAlertPopup("Limit Exceeds", "Limit ten emails only", "OK", isAnimationEnabled: true);
        }
    }

    Task AdditionalAttachedCellRemoveAction(DocInfo document)
    {
        if (document != null)
        {
            document.IsSelected = false;
            AttachDocuments.Remove(document);
            EnableDisableSaveButton();
        }
        return Task.CompletedTask;
    }

    private void DisplayNosysPopUp()
    {
        if (!_displayNoSystemPopUp)
        {
            _displayNoSystemPopUp = true;
        }
    }

    void AddEmailContacts(Contact item)
    {
        if (item.Emails == null) return;
        foreach (var model in item.Emails.Select(email => new EmailContactModel
        {
            Name = item.Name,
            EmailId = email
        }))
        {
            EmailContactList.Add(model);
        }
    }

    private void SelectedContacts()
    {
        foreach (var selectedContact in SelectedContactList)
        {
            foreach (var item in EmailContactList.Where(item => selectedContact.EmailId == item.EmailId).Where(_ => selectedContact.IsSelected))
            {
                item.IsSelected = selectedContact.IsSelected;
                break;
            }
        }
    }

    private async Task<List<EmailContactModel>> TotalEmailList(List<EmailContactModel> totalEmailList)
    {
        if (totalEmailList.Count <= 10)
        {
            SelectedContactList = new List<EmailContactModel>();
            _emailConcatList = new List<EmailContactModel>();
            SelectedContactList = totalEmailList;
            _emailConcatList = new List<EmailContactModel>(SelectedContactList);
        }
        else
        {
            SelectedContactList = new List<EmailContactModel>(_emailConcatList.Count == 0 ? _selectedEnteredEmailList : _emailConcatList);
            await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Limit ten emails only", "OK", isAnimationEnabled: true);
        }

        return SelectedContactList;
    }

    private void EmailIdValues(string emailIds)
    {
        if (!string.IsNullOrEmpty(EmailIdValue))
        {
            var emailid = EmailIdValue.Trim();
            var charLocation = emailid.Length - 1;
            if (emailid.Substring(charLocation, emailid.Length - charLocation).Equals(";"))
            {
                EmailIdValue += emailIds;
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
    }

    private string SingleContact(string emailIds, List<EmailContactModel> SelectedContactList)
    {
        foreach (var item in SelectedContactList)
        {
            var parts = item.EmailId.Split(new[] { ": " }, StringSplitOptions.None).ToList();

            if (!string.IsNullOrEmpty(EmailIdValue))
            {
                var emails = EmailIdValue.Split(';', ',').ToList();
                if (!emails.Contains(parts.LastOrDefault()))
                {
                    emailIds = emailIds + parts.LastOrDefault() + ";";
                }
            }
            else
            {
                emailIds = emailIds + parts.LastOrDefault() + ";";
            }
        }

        return emailIds;
    }

    private async Task ShowContact()
    {
        if (ContactList != null && ContactList.Count > 0)
        {
            foreach (var item in ContactList)
            {
                AddEmailContacts(item);
            }

            if (SelectedContactList != null)
            {
                SelectedContacts();
            }
            AppSpinner.HideLoading();
            var selectedOption = new object();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => selectedOption =
                                                                           await AppPopupInputService.ShowEmailContactsPopup("Select Contacts from the list below",
                                                                               EmailContactList, EmailIdValue, "Multiple"));
            if (selectedOption is string)
            {
                return;
            }

            var selectedEmails = (selectedOption as List<EmailContactModel>)?.Where(x => x.IsSelected).ToList();
            var totalEmailList = _selectedEnteredEmailList.Concat(selectedEmails).ToList();

            SelectedContactList = await TotalEmailList(totalEmailList);
            EmailIdValue = string.Empty;
            var emails = string.Empty;
            emails = SingleContact(emails, SelectedContactList);
            EmailIdValues(emails);
            IsChipVisible = true;
            RefreshSelectedContacts = true;
        }
        else
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppPopupInputService.ShowEmailContactsPopup("No Contacts", ContactList, string.Empty, "Single"));
        }
    }

    /// <summary>
    /// Load Send Document Contacts
    /// </summary>
    private Task LoadContacts()
    {
        try
        {
            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                try
                {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    App.CurrentEntry?.Unfocus();
                }
                IsClickedOnLoadContacts = true;
#if !__IOS__
                ContactServiceDroid contactStatus = new ContactServiceDroid();
                var hasPermission = await contactStatus.CheckContactPermissionStatus();
#elif __IOS__
                var hasPermission = await ((IContactService)ContactService)?.CheckAndRequestPermissionAsync();
#endif
                if (!hasPermission)
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        if (_displayNoSystemPopUp)
                        {
                            await AppPopupInputService.ShowMessageOkAlertPopup
                                ("Access Denied!", "You have denied access contact permissions earlier. Please navigate to app settings and enable it", "OK", isAnimationEnabled: true);
                        }
                    }
                    DisplayNosysPopUp();
                    IsClickedOnLoadContacts = false;
                    return;
                }
                
                    AppSpinner.ShowLoading();

                
#if !__IOS__


                var contactList = await contactStatus.RetrieveContactsAsync();
#elif __IOS__
                var contactList = await ((IContactService)ContactService)?.RetrieveContactsAsync();
#endif
                AppSpinner.HideLoading();
                ContactList = contactList as List<Contact>;
                EmailContactList = new List<EmailContactModel>();
                IsClickedOnLoadContacts = false;
                await ShowContact();
                }
                catch (Exception ex)
                {
                    AppSpinner.HideLoading();
                    IsClickedOnLoadContacts = false;
                    AppLogger.LogException(ex);
                }
            });
        }
        catch (TaskCanceledException ex)
        {
            Console.WriteLine("Task was cancelled");
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }

        return Task.CompletedTask;
    }

    private async Task ShowAttachDocumentPopup()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ThreadingHelpers.InvokeOnMainThread(() => { App.CurrentEntry?.Unfocus(); });
        }

        if (AttachDocuments?.Count > 0)
        {
            AttachDocuments.ForEach(doc => { doc.IsSelected = true; });
            Documents.ForEach(doc => { doc.IsSelected = AttachDocuments.Contains(doc); });
        }
        else
        {
            Documents.ForEach(doc => doc.IsSelected = Documents.Count <= 1);
            Documents = Documents.OrderBy(doc => doc.Name).ToList();
        }

        var selectedOption = new object();
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => selectedOption =
                                                                       await AppPopupInputService.ShowAdditionalDocumentsOptionalInputPopup(
                                                                           "Select from the list below",
                                                                           Documents, this));

        if (selectedOption is string)
        {
            return;
        }
        AttachDocuments = new ObservableCollection<DocInfo>((selectedOption as List<DocInfo>)?.Where(doc => doc.IsSelected));
        if (AttachDocuments.Count > 0)
        {
            var count = 0;
            foreach (var document in AttachDocuments)
            {
                document.AutomationId = count.ToString();
                count++;
            }
        }
        EnableDisableSaveButton();
        OnScrollToBottom?.Invoke(true);
    }

    void ExecuteRefreshCollectionCommand()
    {
        SelectedContactList = new List<EmailContactModel>(_selectedContactList);
        EnableDisableSaveButton();
        RefreshSelectedContacts = false;
    }

    public async Task SendButtonTapped()
    {
        var recipientLists = string.Empty;

        var validationStatus = await ValidateFields();
        if (!validationStatus)
        {
            return;
        }
        try
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ThreadingHelpers.InvokeOnMainThread(() => { App.CurrentEntry?.Unfocus(); });
            }

            AppSpinner.ShowLoading();
            var corrected = EmailIdValue.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            var emailList = corrected.Split(';', ',');
            var emailItems = string.Join(";", emailList.Where(x => !string.IsNullOrEmpty(x)).Select(i => i));
            UserInfo.DeviceInfo = new DeviceInformation()
            {
                DeviceDensity = App.DeviceDensity,
                DeviceType = App.DeviceType,
            };
            var sentResult = await _services.UserService.SendDocumentMail(_operationName, AttachDocuments.ToList(), SubjectValue,
                MessageValue, emailItems, DateTime.UtcNow.Date.ToShortDateString(), UserInfo);
            AppSpinner.HideLoading();
            if (sentResult.Data)
            {
                recipientLists = Regex.Replace(emailItems, ";", "\n", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                await AppPopupInputService.ShowMessageOkAlertPopup("Document Shared!", "Email has been sent to    \n" + recipientLists, "Exit", isAnimationEnabled: true);
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoBackAsync(true);
                });
            }
            else
            {
                AppErrorService.AddError(sentResult.ErrorMessage);
                await AppErrorService.ProcessErrors();
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex, true, ViewModelError.ErrorAction.Stop);
        }
    }

    private async Task<bool> ValidateFields()
    {
        IsMailToValid = true;
        IsMailSubjectValid = true;
        IsBriefMessageValid = true;
        _operationName = "MailDocument";
        if (!string.IsNullOrWhiteSpace(EmailIdValue))
        {
            var replacedEmailIdValues = EmailIdValue.Split(';', ','); ;
            replacedEmailIdValues = replacedEmailIdValues.Where(x => !string.IsNullOrEmpty(x)).ToArray();
            foreach (var item in replacedEmailIdValues)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    if (!Regex.IsMatch(item.Trim(), @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$", RegexOptions.Compiled | RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100)))
                    {
                        IsMailToValid = false;
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
                            "Please make sure all email addresses are valid.", "OK", isAnimationEnabled: true);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private void EnableDisableSaveButton()
    {
        if (string.IsNullOrEmpty(EmailIdValue) || string.IsNullOrEmpty(SubjectValue) ||
            string.IsNullOrEmpty(MessageValue) || AttachDocuments.Count == 0)
        {
            IsSaveBtnEnabled = false;
            SaveButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
        }
        else
        {
            SaveButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
            IsSaveBtnEnabled = true;
        }
    }
}
