/*
 * Backs a screen that emails a calculator quote to up to ten recipients, kept both as a list of
 * chip models and as one semicolon-separated address string. Typed text becomes a chip on a
 * trailing separator or when the entry loses focus, and device contacts can be picked in a popup
 * once permission is granted; both paths update SelectedContactList and EmailIdValue together, and
 * dismissing a chip undoes both. Shell navigation seeds the form on entry and resets it on exit,
 * except while IsClickedOnLoadContacts is set during contact loading. Sending validates the
 * fields, normalizes the addresses and passes them with the calculator data from
 * ApplyQueryAttributes to the user service, then navigates away on success.
 */
using Renvetor.ELLETEC.Core.Common.Helpers;
using Microsoft.Maui.Devices;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using Contact = Renvetor.ElneLia.Mobile.Models.Models.Contact;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MoreLinq;
using PowerSnap.Platforms;
using System.Windows.Input;
using Application = Microsoft.Maui.Controls.Application;
using System.Text.RegularExpressions;

namespace PowerSnap.ViewModels
{

    /// <summary>
    /// Receives its calculator data through IQueryAttributable before the page appears;
    /// SendButtonTapped depends on those values, CompanyDetails in particular.
    /// </summary>
    public class EmailQuotePageViewModel : ViewModelBase, IQueryAttributable
    {
        private string _quoteName;
        private string _emailIdValue;
        private string _subjectValue;
        private string _messageValue;
        private string _operationName;
        private User _userInfo;
        private bool _isSendVisible;
        private bool _isMailToValid;
        private bool _isMailSubjectValid;
        private bool _isBriefMessageValid;
        private List<Contact> _contactList;
        private List<EmailContactModel> _emailContactList;
        /// <summary>
        /// Copied from the app cache state on entry and written back on exit; PermissionDenied sets
        /// it to true after the first refusal, which switches on the iOS settings alert for later
        /// refusals.
        /// </summary>
        private bool _displayNoSystemPopUp = false;
        private List<string> _emailArray;
        private string _calculatorType;
        private List<CalculatorControl> _calculatorInputData;
        private List<CalculatorControl> _additionalControls;
        private CalculatorOutputResponse _calculatorOutputRawData;
        private CustomDelegateTimerCommand _sendButtonTappedCommand;
        private CustomDelegateTimerCommand _openContactCommand;
        private ResponseInfo<Error> _calculatorOutputErrorRawData;
        private string _calcName;
        /// <summary>
        /// Raw text of the recipient entry before it becomes a chip; cleared after each chip is
        /// created or rejected.
        /// </summary>
        private string _chipText = string.Empty;
        private CustomDelegateCommand _entryCommand;
        private bool _IsSaveBtnEnabled;
        private Color _saveButtonBgColor;
        private string _emailPageTitle;
        private string _documentUrl;
        private CustomDelegateTimerCommand<EmailContactModel> _selectedContactDismissCommand;
        /// <summary>
        /// Chips in their combined order; after a picker selection this refers to the same list
        /// instance as SelectedContactList, and it is the fallback restored when the ten-address
        /// limit is exceeded.
        /// </summary>
        private List<EmailContactModel> _emailConcatList;
        /// <summary>
        /// Holds only chips typed by hand, so a picker selection can rebuild the full list as typed
        /// chips plus picked contacts without losing the typed ones.
        /// </summary>
        private readonly List<EmailContactModel> _selectedEnteredEmailList;
        /// <summary>
        /// The chip being built, handed from EmailIdEnterCompleted to CreateChip through this field
        /// rather than as an argument.
        /// </summary>
        private EmailContactModel _emailContactModel;
        private ICommand _emailIdEnterUnfocusedCommand;
        private ICommand _emailIdEnterTextChangedCommand;
        private ICommand _refreshCollectionCommand;
        private bool _isChipVisible;
        private List<EmailContactModel> _selectedContactList;
        private bool _refreshSelectedContacts;
        /// <summary>
        /// True while the contact picker flow runs, so the shell navigation overrides neither
        /// reseed nor clear the form.
        /// </summary>
        private bool _isClickedOnLoadContacts;
        private string _showInLeFormatDefaultValue;

        /// <summary>
        /// A non-empty value makes a successful send return to the root page instead of going back
        /// one page.
        /// </summary>
        public string QuoteName
        {
            get
            {
                return _quoteName;
            }
            set
            {
                if (string.Equals(_quoteName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _quoteName = value;
                RaisePropertyChanged("QuoteName");
            }
        }

        /// <summary>
        /// Semicolon-separated recipient text, with the newest typed chip first; this string, not
        /// SelectedContactList, is what gets validated and sent.
        /// </summary>
        public string EmailIdValue
        {
            get
            {
                return _emailIdValue;
            }
            set
            {
                if (string.Equals(_emailIdValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _emailIdValue = value;
                RaisePropertyChanged("EmailIdValue");
            }
        }

        public string SubjectValue
        {
            get
            {
                return _subjectValue;
            }
            set
            {
                if (string.Equals(_subjectValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _subjectValue = value;
                RaisePropertyChanged("SubjectValue");
            }
        }

        public string MessageValue
        {
            get
            {
                return _messageValue;
            }
            set
            {
                if (string.Equals(_messageValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _messageValue = value;
                RaisePropertyChanged("MessageValue");
            }
        }

        /// <summary>
        /// Set to a fixed operation name in ValidateFields and sent as the OperationName entry of
        /// the mail request.
        /// </summary>
        private string OperationName
        {
            get
            {
                return _operationName;
            }
            set
            {
                if (string.Equals(_operationName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _operationName = value;
                RaisePropertyChanged("OperationName");
            }
        }

        public User UserInfo
        {
            get
            {
                return _userInfo;
            }
            set
            {
                if (Equals(_userInfo, value))
                {
                    return;
                }
                _userInfo = value;
                RaisePropertyChanged("UserInfo");
            }
        }

        public bool IsSendVisible
        {
            get
            {
                return _isSendVisible;
            }
            set
            {
                if (_isSendVisible == value)
                {
                    return;
                }
                _isSendVisible = value;
                RaisePropertyChanged("IsSendVisible");
            }
        }

        public bool IsMailToValid
        {
            get
            {
                return _isMailToValid;
            }
            set
            {
                if (_isMailToValid == value)
                {
                    return;
                }
                _isMailToValid = value;
                RaisePropertyChanged("IsMailToValid");
            }
        }

        public bool IsMailSubjectValid
        {
            get
            {
                return _isMailSubjectValid;
            }
            set
            {
                if (_isMailSubjectValid == value)
                {
                    return;
                }
                _isMailSubjectValid = value;
                RaisePropertyChanged("IsMailSubjectValid");
            }
        }

        public bool IsBriefMessageValid
        {
            get
            {
                return _isBriefMessageValid;
            }
            set
            {
                if (_isBriefMessageValid == value)
                {
                    return;
                }
                _isBriefMessageValid = value;
                RaisePropertyChanged("IsBriefMessageValid");
            }
        }

        /// <summary>
        /// The list setters compare by reference, so adding or removing items in place raises no
        /// change; ExecuteRefreshCollectionCommand assigns a new list for that reason.
        /// </summary>
        public List<Contact> ContactList
        {
            get
            {
                return _contactList;
            }
            set
            {
                if (_contactList == value)
                {
                    return;
                }
                _contactList = value;
                RaisePropertyChanged("ContactList");
            }
        }

        public List<EmailContactModel> EmailContactList
        {
            get
            {
                return _emailContactList;
            }
            set
            {
                if (_emailContactList == value)
                {
                    return;
                }
                _emailContactList = value;
                RaisePropertyChanged("EmailContactList");
            }
        }

        public List<string> EmailArray
        {
            get
            {
                return _emailArray;
            }
            set
            {
                if (_emailArray == value)
                {
                    return;
                }
                _emailArray = value;
                RaisePropertyChanged("EmailArray");
            }
        }
        public string CalculatorType
        {
            get
            {
                return _calculatorType;
            }
            set
            {
                if (string.Equals(_calculatorType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _calculatorType = value;
                RaisePropertyChanged("CalculatorType");
            }
        }
        public List<CalculatorControl> CalculatorInputData
        {
            get
            {
                return _calculatorInputData;
            }
            set
            {
                if (_calculatorInputData == value)
                {
                    return;
                }
                _calculatorInputData = value;
                RaisePropertyChanged("CalculatorInputData");
            }
        }

        public List<CalculatorControl> AdditionalControls
        {
            get
            {
                return _additionalControls;
            }
            set
            {
                if (_additionalControls == value)
                {
                    return;
                }
                _additionalControls = value;
                RaisePropertyChanged("AdditionalControls");
            }
        }

        public CalculatorOutputResponse CalculatorOutputRawData
        {
            get
            {
                return _calculatorOutputRawData;
            }
            set
            {
                if (Equals(_calculatorOutputRawData, value))
                {
                    return;
                }
                _calculatorOutputRawData = value;
                RaisePropertyChanged("CalculatorOutputRawData");
            }
        }
        public ICommand EmailUnfocusedCommand { get; }
        public ICommand SubjectUnfocusedCommand { get; }
        public ICommand MessageUnfocusedCommand { get; }

        public CustomDelegateTimerCommand SendButtonTappedCommand
        {
            get
            {
                return _sendButtonTappedCommand;
            }
            set
            {
                if (Equals(_sendButtonTappedCommand, value))
                {
                    return;
                }
                _sendButtonTappedCommand = value;
                RaisePropertyChanged("SendButtonTappedCommand");
            }
        }

        public CustomDelegateTimerCommand OpenContactCommand
        {
            get
            {
                return _openContactCommand;
            }
            set
            {
                if (Equals(_openContactCommand, value))
                {
                    return;
                }
                _openContactCommand = value;
                RaisePropertyChanged("OpenContactCommand");
            }
        }

        public ResponseInfo<Error> CalculatorOutputErrorRawData
        {
            get
            {
                return _calculatorOutputErrorRawData;
            }
            set
            {
                if (Equals(_calculatorOutputErrorRawData, value))
                {
                    return;
                }
                _calculatorOutputErrorRawData = value;
                RaisePropertyChanged("CalculatorOutputErrorRawData");
            }
        }

        public string CalcName
        {
            get
            {
                return _calcName;
            }
            set
            {
                if (string.Equals(_calcName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _calcName = value;
                RaisePropertyChanged("CalcName");
            }
        }

        public CustomDelegateCommand EntryCommand
        {
            get
            {
                return this._entryCommand;
            }
        }

        public bool IsSaveBtnEnabled
        {
            get
            {
                return this._IsSaveBtnEnabled;
            }
            set
            {
                if (this._IsSaveBtnEnabled == value)
                {
                    return;
                }
                this._IsSaveBtnEnabled = value;
                RaisePropertyChanged("IsSaveBtnEnabled");
            }
        }

        public Color SaveButtonBgColor
        {
            get
            {
                return this._saveButtonBgColor;
            }
            set
            {
                if (object.Equals(this._saveButtonBgColor, value))
                {
                    return;
                }
                this._saveButtonBgColor = value;
                RaisePropertyChanged("SaveButtonBgColor");
            }
        }

        public string EmailPageTitle
        {
            get
            {
                return this._emailPageTitle;
            }
            set
            {
                if (string.Equals(this._emailPageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._emailPageTitle = value;
                RaisePropertyChanged("EmailPageTitle");
            }
        }

        public string DocumentUrl
        {
            get
            {
                return this._documentUrl;
            }
            set
            {
                if (string.Equals(this._documentUrl, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._documentUrl = value;
                RaisePropertyChanged("DocumentUrl");
            }
        }

        public CustomDelegateTimerCommand<EmailContactModel> DismissSelectedContactCommand
        {
            get
            {
                return this._selectedContactDismissCommand;
            }
            set
            {
                if (Equals(this._selectedContactDismissCommand, value))
                {
                    return;
                }
                this._selectedContactDismissCommand = value;
                RaisePropertyChanged("DismissSelectedContactCommand");
            }
        }

        public ICommand EmailIdEnterUnfocusedCommand
        {
            get
            {
                return this._emailIdEnterUnfocusedCommand;
            }
            set
            {
                if (this._emailIdEnterUnfocusedCommand == value)
                {
                    return;
                }
                this._emailIdEnterUnfocusedCommand = value;
                RaisePropertyChanged("EmailIdEnterUnfocusedCommand");
            }
        }

        public ICommand EmailIdEnterTextChangedCommand
        {
            get
            {
                return this._emailIdEnterTextChangedCommand;
            }
            set
            {
                if (this._emailIdEnterTextChangedCommand == value)
                {
                    return;
                }
                _emailIdEnterTextChangedCommand = value;
                RaisePropertyChanged("EmailIdEnterTextChangedCommand");
            }
        }

        public ICommand RefreshCollectionCommand
        {
            get
            {
                return this._refreshCollectionCommand;
            }
            set
            {
                if (Equals(this._refreshCollectionCommand, value))
                {
                    return;
                }
                this._refreshCollectionCommand = value;
                RaisePropertyChanged("RefreshCollectionCommand");
            }
        }

        public bool IsChipVisible
        {
            get
            {
                return this._isChipVisible;
            }
            set
            {
                if (this._isChipVisible == value)
                {
                    return;
                }
                this._isChipVisible = value;
                RaisePropertyChanged("IsChipVisible");
            }
        }

        /// <summary>
        /// Set to true after any change to the chip list and back to false by
        /// ExecuteRefreshCollectionCommand once the copy has been published.
        /// </summary>
        public bool RefreshSelectedContacts
        {
            get
            {
                return this._refreshSelectedContacts;
            }
            set
            {
                if (this._refreshSelectedContacts == value)
                {
                    return;
                }
                this._refreshSelectedContacts = value;
                RaisePropertyChanged("RefreshSelectedContacts");
            }
        }

        public List<EmailContactModel> SelectedContactList
        {
            get
            {
                return this._selectedContactList;
            }
            set
            {
                if (Equals(this._selectedContactList, value))
                {
                    return;
                }
                this._selectedContactList = value;
                RaisePropertyChanged("SelectedContactList");
            }
        }

        /// <summary>
        /// Separator handling in EmailIdEnterCompleted relies on this starting as an empty string
        /// rather than null, since StartsWith is called on it directly.
        /// </summary>
        public string ChipText
        {
            get
            {
                return _chipText;
            }
            set
            {
                if (string.Equals(_chipText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _chipText = value;
                RaisePropertyChanged("ChipText");
            }
        }

        public bool IsClickedOnLoadContacts
        {
            get
            {
                return _isClickedOnLoadContacts;
            }
            set
            {
                if (_isClickedOnLoadContacts == value)
                {
                    return;
                }
                _isClickedOnLoadContacts = value;
                RaisePropertyChanged("IsClickedOnLoadContacts");
            }
        }
        public string ShowInLeFormatDefaultValue
        {
            get
            {
                return _showInLeFormatDefaultValue;
            }
            set
            {
                if (string.Equals(_showInLeFormatDefaultValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _showInLeFormatDefaultValue = value;
                RaisePropertyChanged("ShowInLeFormatDefaultValue");
            }
        }

        /// <summary>
        /// Every command that reacts to field edits points at EnableDisableSaveButton, so the send
        /// button state follows each edit or focus loss.
        /// </summary>
        public EmailQuotePageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            EmailUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
            SubjectUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
            MessageUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
            _entryCommand = new CustomDelegateCommand(EnableDisableSaveButton, () => true);
            ContactList = new List<Contact>();
            SendButtonTappedCommand = new CustomDelegateTimerCommand(SendButtonTapped, () => true);
            OpenContactCommand = new CustomDelegateTimerCommand(LoadContacts, () => true);
            // The page invokes this after chip changes to publish a fresh list instance.
            RefreshCollectionCommand = new Command(ExecuteRefreshCollectionCommand);
            EmailIdEnterUnfocusedCommand = new Command(EmailIdEnterUnfocused, () => true);
            EmailIdEnterTextChangedCommand = new Command(EmailIdEnterTextChanged, () => true);
            DismissSelectedContactCommand = new CustomDelegateTimerCommand<EmailContactModel>(DismissSelectedContact, (EmailContactModel item) => true);
            // The chip lists are created here so CreateChip and DismissSelectedContact can change
            // them without null checks.
            SelectedContactList = new List<EmailContactModel>();
            _selectedEnteredEmailList = new List<EmailContactModel>();
            _emailConcatList = new List<EmailContactModel>();
        }

        private static object CustomTernaryOperator(bool condition, object trueValue, object falseValue)
        {
            return condition ? trueValue : falseValue;
        }

        /// <summary>
        /// Fires on each keystroke; in "Other" mode a chip is created only when the text ends with
        /// a separator.
        /// </summary>
        private async void EmailIdEnterTextChanged()
        {
            await EmailIdEnterCompleted("Other");
        }

        /// <summary>
        /// On focus loss whatever text remains becomes a chip, separator or not.
        /// </summary>
        private async void EmailIdEnterUnfocused()
        {
            await EmailIdEnterCompleted("Enter");
        }

        /// <summary>
        /// Turns ChipText into a chip; IsValidEmail carries the red resource color for an address
        /// ValidationHelpers rejects and the black one otherwise.
        /// </summary>
        private async Task EmailIdEnterCompleted(string item)
        {
            if (ChipText.StartsWith(';') || ChipText.StartsWith(",") || ChipText.StartsWith(' '))
            {
                ChipText = ChipText.Replace(";", "").Replace(",", "").Trim();
            }
            // Empty text, including text that was only separators, never produces a chip.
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
                        IsValidEmail = !ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()) ? (Color)Application.Current.Resources["RedColor"] : (Color)Application.Current.Resources["BlackColor"],
                    };
                    await CreateChip();
                }
            }
            else
            {
                // In this branch EmailId keeps ChipText as is, while validity is checked on the
                // copy with separators removed.
                _emailContactModel = new EmailContactModel
                {
                    EmailId = ChipText,
                    IsValidEmail = !ValidationHelpers.IsValidEmail(ChipText.Replace(";", "").Replace(",", "").Trim()) ? (Color)Application.Current.Resources["RedColor"] : (Color)Application.Current.Resources["BlackColor"],
                };

                await CreateChip();
            }
        }
        /// <summary>
        /// Adds the pending chip in front of the others and prepends its address to EmailIdValue,
        /// or clears the text and alerts once ten chips exist.
        /// </summary>
        private async Task CreateChip()
        {
            // The limit counts SelectedContactList, which includes picked contacts, so nine chips
            // allow one more and ten allow none.
            if (SelectedContactList.Count < 10)
            {
                SelectedContactList.Insert(0, _emailContactModel);
                _selectedEnteredEmailList.Add(_emailContactModel);
                _emailConcatList.Add(_emailContactModel);
                IsChipVisible = true;
                EmailIdValue ??= string.Empty;
                EmailIdValue = $"{ChipText.Replace(";", "").Replace(",", "").Trim()};{EmailIdValue}";
                // Clearing ChipText last keeps the Replace above working on the text that produced
                // the chip.
                RefreshSelectedContacts = true;
                ChipText = string.Empty;
            }
            else
            {
                // The typed address is dropped when the limit is hit; the user retypes it after
                // removing a chip.
                ChipText = string.Empty;
                await AppPopupInputService.ShowMessageOkAlertPopup("Limit Exceeds", "Limit ten emails only", "OK");
            }
        }

        /// <summary>
        /// Copies the current chip list into a new instance so the reference-comparing setter
        /// raises a change, then re-evaluates the send button and clears the refresh flag.
        /// </summary>
        private void ExecuteRefreshCollectionCommand()
        {
            SelectedContactList = new List<EmailContactModel>(_selectedContactList);
            EnableDisableSaveButton();
            RefreshSelectedContacts = false;
        }

        /// <summary>
        /// Removes one chip from all three chip lists and from the address string, and unmarks it
        /// in the contact list so the picker shows it as unselected.
        /// </summary>
        private Task DismissSelectedContact(EmailContactModel item)
        {
            if (_selectedContactList != null)
            {
                // List.Remove returns false for an absent item, so a chip found in only some of
                // the lists is handled too.
                _selectedContactList.Remove(item);
                _selectedEnteredEmailList.Remove(item);
                _emailConcatList.Remove(item);
                // Uses the address plus its ';' as the text for ReplaceLast, matching how
                // CreateChip and the picker write each address.
                EmailIdValue = EmailIdValue.ReplaceLast(item.EmailId + ";", string.Empty);
                RefreshSelectedContacts = true;
            }
            // The contact is swapped for an unselected copy at the same index rather than edited,
            // keeping its position in the picker list.
            if (EmailContactList != null && EmailContactList.Count > 0)
            {
                var removedContactindex = EmailContactList.IndexOf(item);
                if (removedContactindex >= 0)
                {
                    EmailContactList.Remove(item);
                    var replacedItem = new EmailContactModel
                    {
                        Name = item.Name,
                        EmailId = item.EmailId,
                        IsSelected = false
                    };
                    EmailContactList.Insert(removedContactindex, replacedItem);
                }
            }
            // Does its work synchronously; the completed task only satisfies the command's Task
            // signature.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The user and popup flag come from the app cache on each entry; with FirstName "A" and
        /// LastName "B" the subject becomes "Courtesy of A B", and a null UserInfo leaves only
        /// "Courtesy of" followed by two spaces.
        /// </summary>
        protected override Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            if (!IsClickedOnLoadContacts)
            {
                _displayNoSystemPopUp = _services.AppCache.State.IsSystemPopUpNotDisplayed;
                UserInfo = _services.AppCache.State.UserInfo;
                IsChipVisible = false;
                EmailPageTitle = "Email Quote";
                SubjectValue = "Courtesy of " + UserInfo?.FirstName + " " + UserInfo?.LastName;
            }
            return base.OnShellNavigatingIn(sender, args);
        }

        /// <summary>
        /// Resets recipients, text fields and chips, then writes the popup flag back to the cache
        /// and saves it, so the next visit starts empty but remembers an earlier permission
        /// refusal.
        /// </summary>
        protected override Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
        {
            if (!IsClickedOnLoadContacts)
            {
                EmailArray = null;
                EmailIdValue = string.Empty;
                SubjectValue = string.Empty;
                MessageValue = string.Empty;
                IsChipVisible = false;
                // Lists are cleared in place before ExecuteRefreshCollectionCommand publishes an
                // empty copy and disables the send button.
                _selectedContactList.Clear();
                _selectedEnteredEmailList.Clear();
                _emailConcatList.Clear();
                ExecuteRefreshCollectionCommand();
                _services.AppCache.State.IsSystemPopUpNotDisplayed = _displayNoSystemPopUp;
                _services.AppCache.Save();
            }
            return base.OnShellNavigatingOut(sender, args);
        }

        #region Private methods

        /// <summary>
        /// Validation runs before the try block, so a failed check only shows its alert and never
        /// starts the spinner or the request.
        /// </summary>
        private async Task SendButtonTapped()
        {
            var isValid = await ValidateFields();
            if (!isValid)
            { return; }
            try
            {
                // On iOS the focused entry is released on the main thread before sending.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    ThreadingHelpers.InvokeOnMainThread(() => {
                        App.CurrentEntry?.Unfocus();
                    });
                }
                AppSpinner.ShowLoading();
                string emails = EmailIdValue.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                var emailIdsArrayToValidate = emails.Split(new char[] { ';', ',' }).ToList();
                emailIdsArrayToValidate = emailIdsArrayToValidate.Where(x => !string.IsNullOrEmpty(x)).ToList();
                string emailIds = string.Join(";", emailIdsArrayToValidate.Select(i => i));
                // Form values and calculator identifiers go to the service under fixed keys, while
                // the calculator lists and raw output are passed as separate arguments.
                var dictionary = new Dictionary<string, string>
                {
                    { "OperationName", OperationName },
                    { "DeviceType",App.DeviceType },
                    { "DeviceDensity",App.DeviceDensity },
                    { "MailSubject", SubjectValue },
                    { "MailMessage", MessageValue },
                    { "MailTo",emailIds},
                    {"CalculatorCode",CalculatorType },
                    {"CalcName",CalcName },
                    {"ShowInLeFormatDefaultValue",ShowInLeFormatDefaultValue }
                };
                // ColSpan is read from CompanyDetails, which only ApplyQueryAttributes sets, so
                // the page must be reached with that query.
                var status = await _services.UserService
                .QuoteResultMail(dictionary, CalculatorInputData, AdditionalControls, CalculatorOutputRawData, UserInfo, CalculatorOutputErrorRawData, CompanyDetails.CalculatorConfig.ColSpan);
                // The spinner is hidden before the result is checked, so the success or error
                // popup appears without it.
                AppSpinner.HideLoading();
                if (status.Data)
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Success", "Your email has been sent.", "OK");
                    // A named quote returns to the root of the navigation stack; an unnamed one
                    // goes back a single page.
                    if (!string.IsNullOrEmpty(QuoteName))
                    {
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.GoToRootAsync();
                        });
                    }
                    else
                    {
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.GoBackAsync();
                        });
                    }
                }
                else
                {
                    // A failed send is queued as a warning alert and then shown; the user stays on
                    // the page with the form intact.
                    AppErrorService.AddError(status.ErrorMessage, ViewModelError.ErrorAction.AlertPopup, ViewModelError.ErrorSeverity.Warning);
                    await AppErrorService.ProcessErrors();
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true);
            }
        }

        /// <summary>
        /// Checks recipients, each address, subject and message in that order, stopping at the
        /// first failure with one alert and one invalid flag set.
        /// </summary>
        private async Task<bool> ValidateFields()
        {
            // All three flags are reset to true first so a field fixed since the last attempt no
            // longer shows as invalid.
            OperationName = "emailResult";
            IsMailToValid = true;
            IsMailSubjectValid = true;
            IsBriefMessageValid = true;

            if (string.IsNullOrWhiteSpace(EmailIdValue))
            {
                IsMailToValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter an email.", "OK");
                return false;
            }
            // Applies the same line break removal and splitting as SendButtonTapped, so what is
            // validated matches what gets sent.
            var emails = EmailIdValue.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
            var emailIdArrayToValidate = emails.Split(new char[] { ';', ',' }).ToList();
            emailIdArrayToValidate = emailIdArrayToValidate.Where(x => !string.IsNullOrEmpty(x)).ToList();
            foreach (var item in emailIdArrayToValidate)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    bool isValid = Regex.IsMatch(item.Trim(), @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$", RegexOptions.Compiled | RegexOptions.CultureInvariant, TimeSpan.FromMilliseconds(100d));
                    if (!isValid)
                    {
                        IsMailToValid = false;
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please make sure all email addresses are valid.", "OK");
                        return false;
                    }
                }
            }

            // Subject and message are only checked for content; whitespace alone counts as empty.
            if (string.IsNullOrWhiteSpace(SubjectValue))
            {
                IsMailSubjectValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter a subject.", "OK");
                return false;
            }

            if (string.IsNullOrWhiteSpace(MessageValue))
            {
                IsBriefMessageValid = false;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please enter a brief message.", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the device contacts in a multi-select popup and merges the picked ones with the
        /// typed chips, keeping the ten-address limit over the merged list.
        /// </summary>
        private async Task ShowContactsPopup()
        {
            var result = new object();
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                result = await AppPopupInputService.ShowEmailContactsPopup("Select Contacts from the list below", EmailContactList, EmailIdValue, "Multiple");
            });
            // A string result ends the method with no change to chips or recipients.
            if (result is string)
            { return; }
            // Only entries flagged IsSelected in the returned list count as picked.
            var lisOfEmailContactModelSelected = (result as List<EmailContactModel>).Where(x => x.IsSelected).ToList();
            string emailIds = string.Empty;
            // Typed chips come first, then picked contacts; three typed chips and eight picked
            // ones make eleven and fail the limit check.
            var tempSelectedContacts = _selectedEnteredEmailList.Concat(lisOfEmailContactModelSelected).ToList();
            if (tempSelectedContacts.Count <= 10)
            {
                // Selected chips missing from the new pick are deselected ones, so their address,
                // the part after the last ": " when present, is removed from EmailIdValue with its
                // ';'.
                SelectedContactList.Where(x => x.IsSelected && !lisOfEmailContactModelSelected.Any(s => s.EmailId == x.EmailId)).ToList().ForEach(contact =>
                {
                    EmailIdValue = EmailIdValue?.ReplaceLast(contact.EmailId.Split(new string[] { ": " }, StringSplitOptions.None).LastOrDefault() + ";", string.Empty);
                });
                // The combined list replaces SelectedContactList, and _emailConcatList is made to
                // refer to that same instance.
                SelectedContactList = new List<EmailContactModel>();
                _emailConcatList = new List<EmailContactModel>();
                SelectedContactList = tempSelectedContacts;
                _emailConcatList = SelectedContactList;
            }
            else
            {
                // Over the limit the previous chips are restored, falling back to the typed ones
                // when no combined list exists yet.
                SelectedContactList = _emailConcatList.Count == 0 ? _selectedEnteredEmailList : _emailConcatList;
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Limit ten emails only", "OK");
            }
            // Collects addresses of the current chips that are not yet tokens of EmailIdValue,
            // each followed by ';'; the check uses EmailIdValue as it stood before this loop.
            SelectedContactList.ForEach(contact =>
            {
                var addresses = contact.EmailId.Split(new string[] { ": " }, StringSplitOptions.None).ToList();
                if (!string.IsNullOrEmpty(EmailIdValue))
                {
                    List<string> valuesCheck = EmailIdValue.Split(new char[] { ';', ',' }).ToList();
                    if (!valuesCheck.Contains(addresses.LastOrDefault()))
                    {
                        emailIds += addresses.LastOrDefault() + ";";
                    }
                }
                else
                {
                    emailIds += addresses.LastOrDefault() + ";";
                }
            });
            if (!string.IsNullOrEmpty(EmailIdValue))
            {
                var text = EmailIdValue.Trim();
                // Math.Max keeps the start index at zero when the trimmed text is empty, so
                // Substring cannot go negative.
                var lastIndex = Math.Max(text.Length - 1, 0);
                if (text.Substring(lastIndex, text.Length - lastIndex).Equals(";"))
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
            // Setting the refresh flag asks the page to republish the chip list through
            // RefreshCollectionCommand.
            IsChipVisible = true;
            RefreshSelectedContacts = true;
        }

        /// <summary>
        /// On iOS, once a refusal has already been recorded, tells the user to enable contact
        /// access in settings; in all cases it records the refusal for next time.
        /// </summary>
        private async Task PermissionDenied()
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS && _displayNoSystemPopUp)
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Access Denied!", "You have denied access contact permissions earlier. Please navigate to app settings and enable it", "OK");
                });
            }
            // The first refusal only sets the flag, so this method shows its alert from the second
            // refusal on.
            if (!_displayNoSystemPopUp)
            {
                _displayNoSystemPopUp = true;
            }
        }

        /// <summary>
        /// Checks contact permission, loads the device contacts, flattens them into one row per
        /// email address, marks rows that are already chips and opens the picker.
        /// </summary>
        private async Task LoadContacts()
        {
            try
            {
                // Permission checks and retrieval go through this service object; the whole flow
                // then runs on the main thread.
                var contactStatus = new ContactServiceDroid();
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    if(DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        App.CurrentEntry?.Unfocus();
                    }

                    // Set before the permission check so navigation events raised during the flow
                    // leave the form as it is.
                    IsClickedOnLoadContacts = true;
                    var status = await contactStatus.CheckContactPermissionStatus();
                    // A refusal clears the flag again, so the next navigation resets the form as
                    // usual.
                    if (!status)
                    {
                        await PermissionDenied();
                        IsClickedOnLoadContacts = false;
                        return;
                    }
                    
                    AppSpinner.ShowLoading();
                    var response = await contactStatus.RetrieveContactsAsync();
                    AppSpinner.HideLoading();
                    // The as-cast yields null for any other result type, which leads to the "No
                    // Contacts" popup below.
                    ContactList = response as List<Contact>;
                    EmailContactList = new List<EmailContactModel>();
                    IsClickedOnLoadContacts = false;
                    // A contact with two addresses yields two rows with the same Name; contacts
                    // with a null Emails list add no rows.
                    if (ContactList != null && ContactList.Count > 0)
                    {
                        ContactList.ForEach(item =>
                        {
                            var emailInfos = item.Emails;
                            if (emailInfos == null)
                            {
                                return;
                            }
                            emailInfos.ForEach(email =>
                            {
                                var newEmailContact = new EmailContactModel
                                {
                                    Name = item.Name,
                                    EmailId = email,
                                };
                                EmailContactList.Add(newEmailContact);
                            });
                        });
                        // Existing chips are marked in the fresh list so the picker opens with
                        // them already ticked.
                        SelectedContactList?.ForEach(contactList =>
                        {
                            UpdateEmailSelection(contactList);
                        });
                        AppSpinner.HideLoading();
                        await ShowContactsPopup();
                    }
                    else
                    {
                        // With no contacts the popup opens in single mode with the empty list and
                        // an empty preselection.
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppPopupInputService.ShowEmailContactsPopup("No Contacts", ContactList, string.Empty, "Single");
                        });
                    }
                });
            }
            catch (TaskCanceledException)
            {
                Console.WriteLine("Task was cancelled");
            }
            catch (Exception ex)
            {
                // Any other failure is logged, and the spinner and contact-loading flag are reset
                // so the page can be used again.
                AppLogger.LogException(ex);
                AppSpinner.HideLoading();
                IsClickedOnLoadContacts = false;
            }
        }
        /// <summary>
        /// Marks the first contact row with the chip's address as selected; chips that are not
        /// selected change nothing.
        /// </summary>
        private void UpdateEmailSelection(EmailContactModel contactList)
        {
            foreach (var email in EmailContactList)
            {
                // The loop stops at the first match, so if two contacts share an address only the
                // earlier row is ticked.
                if (contactList.EmailId == email.EmailId && contactList.IsSelected)
                {
                    email.IsSelected = contactList.IsSelected;
                    break;
                }
            }
        }

        /// <summary>
        /// Enables the send button once recipients, subject and message all have text, and sets its
        /// background to match.
        /// </summary>
        private void EnableDisableSaveButton()
        {
            // Subject is checked for whitespace but recipients and message only for emptiness, so
            // a message of spaces enables the button while ValidateFields still rejects it at
            // send.
            if (string.IsNullOrEmpty(EmailIdValue) || string.IsNullOrWhiteSpace(SubjectValue) || string.IsNullOrEmpty(MessageValue))
            {
                IsSaveBtnEnabled = false;
                SaveButtonBgColor = (Color)Application.Current.Resources["AppDisabledColor"];
            }
            else
            {
                // The enabled color is parsed with Color.FromArgb from a string resource, and the
                // disabled one is read as a Color resource.
                SaveButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                IsSaveBtnEnabled = true;
            }
        }
        #endregion Private methods

        #region IQueryAttributable implementation

        /// <summary>
        /// Reads the calculator inputs, company data and quote metadata passed by navigation; an
        /// empty or null query leaves all of them unchanged.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.Count > 0)
            {
                // Each value is read with the indexer and a direct cast, so a missing key raises
                // KeyNotFoundException and a value of the wrong type raises InvalidCastException.
                CalculatorInputData = (List<CalculatorControl>)query[nameof(CalculatorInputData)];
                CalculatorType = (string)query[nameof(CalculatorType)];
                CompanyDetails = (Company)query[nameof(CompanyDetails)];
                CompanyCode = (string)query[nameof(CompanyCode)];
                // This key is the literal "CompanyGUID" rather than a nameof value, and the
                // unboxing cast fails if the value is null.
                CompanyGuid = (Guid)query["CompanyGUID"];
                QuoteName = (string)query[nameof(QuoteName)];
                ShowInLeFormatDefaultValue = (string)query[nameof(ShowInLeFormatDefaultValue)];
                AdditionalControls = (List<CalculatorControl>)query[nameof(AdditionalControls)];
                CalcName = (string)query[nameof(CalcName)];
                CalculatorOutputRawData = (CalculatorOutputResponse)query[nameof(CalculatorOutputRawData)];
                CalculatorOutputErrorRawData = (ResponseInfo<Error>)query[nameof(CalculatorOutputErrorRawData)];
                // Clearing the dictionary means a later call with the same instance finds it empty
                // and changes nothing.
                query.Clear();
            }
        }


        #endregion IQueryAttributable implementation
    }

}
