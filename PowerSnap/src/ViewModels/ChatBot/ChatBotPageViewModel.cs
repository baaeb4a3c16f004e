/*
 * Drives a chat with a bot through a static BotConnectorService. Typed text and tapped answer
 * buttons go through SendMessage, and replies come back through OnBotMessageReceived, which
 * filters them, fills placeholders and appends them to BotMessages. Some answers are handled
 * locally instead of by the bot: the property-address and state questions, which feed an address
 * look-up filtered by StateCode. The PDF path picks a file, encodes it to Base64, copies it to an
 * app-data file for preview and posts order details through ChatBotService. Static properties, the
 * app cache and messenger tokens carry state between instances and the view.
 */
namespace PowerSnap.ViewModels.ChatBot;

using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using File = System.IO.File;
using RandomNumberGenerator = System.Security.Cryptography.RandomNumberGenerator;
using Application = Microsoft.Maui.Controls.Application;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using PowerSnap.Helpers;
using Constants = Renvetor.ElneLia.Mobile.Models.Models.Constants;

public class ChatBotPageViewModel : ViewModelBase
{
    #region Private Variables

    /// <summary>
    /// Fixed name of the preview copy in the app data directory; every upload overwrites the same
    /// file.
    /// </summary>
    private readonly string fileName = "temp.pdf";
    private string _filePath = string.Empty;
    private Command sendCommand;
    private Command buttonCommand;
    private Command pdfRemoveCommand;
    private Command pdfFileCommand;
    private CustomDelegateCommand<PropertyAddress> propertyAddressSelectedCommand;
    private CustomDelegateCommand propertyTextChangeCommand;
    private CustomDelegateCommand onMinimizeClicked;
    private CustomDelegateCommand changeSendBtnColorCommand;
    private string _currentMessage;
    private string _stateCode = string.Empty;
    private string _email;
    private string _previousMessage;
    private Stream streamValue;
    private double _fileSize;
    private Color _sendBgColor;
    private Color _sendTxtColor;
    /// <summary>
    /// Starting height of the address dropdown; GetPropertyAddress replaces it with 45 per result.
    /// </summary>
    private int _dropdownListViewHeight = 185;
    private string _propertySearchText;
    /// <summary>
    /// Set by ShowStateOptions when state buttons are shown, so that the next SendMessage treats
    /// the tapped text as a state code rather than a message for the bot.
    /// </summary>
    private bool _isStateCodeSelected;

    #endregion Private Variables

    #region Constructor

    public ChatBotPageViewModel(IPowerSnapApiServices? services, IAppSettings? appSettings)
        : base(services, appSettings)
    {
        // BotService is static, so the connector and its BotMessageReceived handler are set up
        // only by the first instance; later instances reuse both.
        if (BotService == null)
        {
            BotService = new BotConnectorService();
            BotService.BotMessageReceived += OnBotMessageReceived;
        }
        // If bot already started and reinitiated again to avoid duplicate subscription
        if (!IsSubscribed)
        {
            // The handler unregisters itself after it runs, so the start trigger opens the
            // conversation at most once per registration, and only when the connector has not
            // started yet.
            WeakReferenceMessenger.Default.Register<string, string>(this, "StartChatBot", async (sender, arg) =>
            {
                if (!BotConnectorService.Started)
                {
                    await SendMessage();
                }

                WeakReferenceMessenger.Default.Unregister<string, string>(this, "StartChatBot");
            });
            IsSubscribed = true;
        }
        // Removing any earlier registration first keeps a single handler for this token on this
        // instance.
        WeakReferenceMessenger.Default.Unregister<string, string>(this, "NavigateToDisplayPdf");
        WeakReferenceMessenger.Default.Register<string, string>(this, "NavigateToDisplayPdf", async (sender, e) =>
        {
            // The shared IsFilePicker flag gates the picker and is cleared before it opens, so one
            // message opens it only once.
            if (Constants.IsFilePicker)
            {
                Constants.IsFilePicker = false;
                await OpenFileTappedAsync();
            }
        });
        SendCommand = new Command(async () => await SendMessage(), () => string.IsNullOrEmpty(CurrentMessage));
        ButtonCommand = new Command<object>(async (obj) => await ButtonCommandEvent(obj));
        PdfFileCommand = new Command(NavigateToPdfPreview);
        PdfRemoveCommand = new Command(Remove);
        OnMinimizeClicked = new CustomDelegateCommand(OnMinimizeClick, () => true);
        PropertyAddressSelectedCommand = new CustomDelegateCommand<PropertyAddress>(PropertyAddressSelected, (propertyAddress) => true);
        PropertyTextChangeCommand = new CustomDelegateCommand(async () => await GetPropertyAddress(), () => true);
        ChangeSendBtnColorCommand = new CustomDelegateCommand(ChangeSendBtnColor, () => true);
        // Grey is the idle look of the send button; ChangeSendBtnColor switches to the theme
        // colour once there is text.
        SendBgColor = Color.FromArgb("#E8E8E8");
        SendTxtColor = Color.FromArgb("#C0C0C0");
        // A conversation kept in the cache, for example after minimising, is restored; without one
        // the empty collection from the field stays.
        BotMessages = _services.AppCache.State.BotMessages ?? BotMessages;
        if (IsPropertyAddressEntry)
        {
            IsEnableEntry = false;
        }
    }

    #endregion

    #region Event Handlers

    private void OnMinimizeClick()
    {
        // Stores the current conversation in the app cache so that the constructor can restore it
        // on the next open.
        PowerSnap.Helpers.AppStorageHelper.SaveBotMessage(_services, BotMessages);
    }

    /// <summary>
    /// Both texts are checked in turn and CurrentMessage is checked last, so it decides the colour
    /// whenever it is non-null. For example, PropertySearchText "12" with CurrentMessage "" ends
    /// grey.
    /// </summary>
    private void ChangeSendBtnColor()
    {
        if (PropertySearchText != null)
        {
            if (PropertySearchText.Length >= 1)
            {
                // The active background comes from the application resource dictionary, so a
                // missing "backgroundColor" key throws here.
                SendBgColor = (Color)Application.Current.Resources["backgroundColor"];
                SendTxtColor = Color.FromArgb("#FFFFFF");
            }
            else
            {
                SendBgColor = Color.FromArgb("#E8E8E8");
                SendTxtColor = Color.FromArgb("#C0C0C0");
            }
        }
        if (CurrentMessage != null)
        {
            if (CurrentMessage.Length >= 1)
            {
                SendBgColor = (Color)Application.Current.Resources["backgroundColor"];
                SendTxtColor = Color.FromArgb("#FFFFFF");
            }
            else
            {
                SendBgColor = Color.FromArgb("#E8E8E8");
                SendTxtColor = Color.FromArgb("#C0C0C0");
            }
        }
    }

    private void PropertyAddressSelected(PropertyAddress propertyAddress)
    {
        PropertyAddressChosen(propertyAddress);
    }

    /// <summary>
    /// Hides the preview icons through both the shared flag and a messenger broadcast before the
    /// stored temp PDF opens again.
    /// </summary>
    private void NavigateToPdfPreview()
    {
        Constants.DisablePreviewIcons = true;
        filePath = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);
        NavigateToViewPdf(filePath);
        WeakReferenceMessenger.Default.Send("", "DisablePDFPreviewIcons");
    }

    /// <summary>
    /// Clears the encoded upload and drops the last two cached messages, which are the file bubble
    /// and the Continue prompt that DisplayPdf adds for a file under 15 MB.
    /// </summary>
    private void Remove()
    {
        IsFileUploaded = false;
        Base64EncodedStreamString = string.Empty;
        _services.AppCache.State.BotMessages.RemoveAt(_services.AppCache.State.BotMessages.Count - 1);
        _services.AppCache.State.BotMessages.RemoveAt(_services.AppCache.State.BotMessages.Count - 1);
        BotMessages = _services.AppCache.State.BotMessages;
        //Enabling upload and submit buttons once file is removed
        ObservableCollection<BotMessageModel> botMessages = BotMessages;
        // The message now last is the one that offered the upload, so its buttons are enabled
        // again for a new choice.
        foreach (var button in botMessages[botMessages.Count - 1].ButtonCollection)
        {
            button.IsEnable = true;
        }
    }

    /// <summary>
    /// Copies the picked stream in 16 KB chunks into memory and keeps the whole file as one Base64
    /// string in the static Base64EncodedStreamString used by order saving. It reads from the
    /// stream's current position to its end and leaves it there.
    /// </summary>
    private void ProcessStream()
    {
        if (StreamValue != null)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = StreamValue.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                Base64EncodedStreamString = Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    #endregion

    #region Public Properties
    public Command SendCommand
    {
        get => sendCommand;
        private set
        {
            if (Equals(sendCommand, value))
            {
                return;
            }

            sendCommand = value;
            OnPropertyChanged(nameof(SendCommand));
        }
    }

    public Command ButtonCommand
    {
        get => buttonCommand;
        private set
        {
            if (Equals(buttonCommand, value))
            {
                return;
            }

            buttonCommand = value;
            OnPropertyChanged(nameof(ButtonCommand));
        }
    }

    public Command PdfRemoveCommand
    {
        get => pdfRemoveCommand;
        private set
        {
            if (Equals(pdfRemoveCommand, value))
            {
                return;
            }

            pdfRemoveCommand = value;
            OnPropertyChanged(nameof(PdfRemoveCommand));
        }
    }

    public Command PdfFileCommand
    {
        get => pdfFileCommand;
        private set
        {
            if (Equals(pdfFileCommand, value))
            {
                return;
            }

            pdfFileCommand = value;
            OnPropertyChanged(nameof(PdfFileCommand));
        }
    }

    public CustomDelegateCommand<PropertyAddress> PropertyAddressSelectedCommand
    {
        get => propertyAddressSelectedCommand;
        set
        {
            if (Equals(propertyAddressSelectedCommand, value))
            {
                return;
            }

            propertyAddressSelectedCommand = value;
            OnPropertyChanged(nameof(PropertyAddressSelectedCommand));
        }
    }

    public CustomDelegateCommand PropertyTextChangeCommand
    {
        get => propertyTextChangeCommand;
        set
        {
            if (Equals(propertyTextChangeCommand, value))
            {
                return;
            }

            propertyTextChangeCommand = value;
            OnPropertyChanged(nameof(PropertyTextChangeCommand));
        }
    }

    public CustomDelegateCommand ChangeSendBtnColorCommand
    {
        get => changeSendBtnColorCommand;
        set
        {
            if (Equals(changeSendBtnColorCommand, value))
            {
                return;
            }

            changeSendBtnColorCommand = value;
            OnPropertyChanged(nameof(ChangeSendBtnColorCommand));
        }
    }

    public CustomDelegateCommand OnMinimizeClicked
    {
        get => onMinimizeClicked;
        set
        {
            if (Equals(onMinimizeClicked, value))
            {
                return;
            }

            onMinimizeClicked = value;
            OnPropertyChanged(nameof(OnMinimizeClicked));
        }
    }

    /// <summary>
    /// Bound to the chat entry. SendMessage reads it as the outgoing text and clears it after
    /// sending, and button taps set it to the button text before calling SendMessage.
    /// </summary>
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
        }
    }

    /// <summary>
    /// Holds the last text sent, so that OnBotMessageReceived can skip the echo of a message
    /// already shown locally.
    /// </summary>
    public string PreviousMessage
    {
        get => _previousMessage;

        set
        {
            if (string.Equals(_previousMessage, value, StringComparison.Ordinal))
            {
                return;
            }

            _previousMessage = value;
            OnPropertyChanged(nameof(PreviousMessage));
        }
    }
    public Stream StreamValue
    {
        get => streamValue;
        set
        {
            if (Equals(streamValue, value))
            {
                return;
            }

            streamValue = value;
            OnPropertyChanged(nameof(StreamValue));
        }
    }

    /// <summary>
    /// These statics outlive any single instance, so upload, order and e-mail state survive closing
    /// and reopening the chat until code here resets it.
    /// </summary>
    public static string FileName { get; set; }
    public static string Base64EncodedStreamString { get; set; } = string.Empty;
    public static bool IsFileUploaded { get; set; }
    public static bool IsBotOrderSubmit { get; set; }
    public static string BotCompanyName { get; set; } = string.Empty;
    public static string DocumentEmailUniqueNumber { get; set; } = string.Empty;
    public static string EmailCopiedDateTime { get; set; }
    /// <summary>
    /// Raised only by OnPropertyChanged below; the properties that call RaisePropertyChanged notify
    /// through the base class instead.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// The file from the last picker call, read later by the "DisplayPdf" handler registered in
    /// OpenFileTappedAsync.
    /// </summary>
    private static FileResult filePickerResult { get; set; } = null;
    public static string PdfFilePath { get; set; } = string.Empty;
    public static bool IsSubscribed { get; set; } = false;
    public static bool IsPropertyAddress { get; set; } = false;

    private ObservableCollection<BotMessageModel> _botMessages = new ObservableCollection<BotMessageModel>();
    private bool _isBotTypingEnable;
    private bool _isEnableGridEntry;
    private bool _isPropertyAddressEntry;
    private bool _isQuoteStatePresent;

    /// <summary>The conversation shown in the chat; the cache keeps it while the chat is minimised.</summary>
    public ObservableCollection<BotMessageModel> BotMessages
    {
        // The setter swaps in a whole collection and always notifies, so replacing it with the
        // cached list or a new empty one refreshes the bound list.
        get => _botMessages;
        set
        {
            _botMessages = value;
            RaisePropertyChanged(nameof(BotMessages));
        }
    }

    /// <summary>True while the bot is answering: the typing indicator shows.</summary>
    public bool IsBotTypingEnable
    {
        get => _isBotTypingEnable;
        set
        {
            _isBotTypingEnable = value;
            RaisePropertyChanged(nameof(IsBotTypingEnable));
        }
    }

    /// <summary>Whether the answer buttons and the text entry take input.</summary>
    public bool IsEnableGridEntry
    {
        get => _isEnableGridEntry;
        set
        {
            _isEnableGridEntry = value;
            RaisePropertyChanged(nameof(IsEnableGridEntry));
        }
    }

    /// <summary>True while the bot asks for the property address: the address look-up entry shows.</summary>
    public bool IsPropertyAddressEntry
    {
        get => _isPropertyAddressEntry;
        set
        {
            _isPropertyAddressEntry = value;
            RaisePropertyChanged(nameof(IsPropertyAddressEntry));
        }
    }

    /// <summary>True while the bot asks whether the quote's state is the property's.</summary>
    public bool IsQuoteStatePresent
    {
        get => _isQuoteStatePresent;
        set
        {
            _isQuoteStatePresent = value;
            RaisePropertyChanged(nameof(IsQuoteStatePresent));
        }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Path of the app-data preview copy built from fileName.
    /// </summary>
    private string filePath
    {
        get => _filePath;
        set
        {
            if (string.Equals(_filePath, value, StringComparison.Ordinal))
            {
                return;
            }

            _filePath = value;
            OnPropertyChanged(nameof(filePath));
        }
    }

    public Color SendBgColor
    {
        get => _sendBgColor;
        set
        {
            if (Equals(_sendBgColor, value))
            {
                return;
            }

            _sendBgColor = value;
            RaisePropertyChanged(nameof(SendBgColor));
        }
    }

    public Color SendTxtColor
    {
        get => _sendTxtColor;
        set
        {
            if (Equals(_sendTxtColor, value))
            {
                return;
            }

            _sendTxtColor = value;
            RaisePropertyChanged(nameof(SendTxtColor));
        }
    }

    public string PropertySearchText
    {
        get => _propertySearchText;
        set
        {
            if (string.Equals(_propertySearchText, value, StringComparison.Ordinal))
            {
                return;
            }
            _propertySearchText = value;
            OnPropertyChanged(nameof(PropertySearchText));
        }
    }

    public int DropdownListViewHeight
    {
        get => _dropdownListViewHeight;
        set
        {
            if (_dropdownListViewHeight == value)
            {
                return;
            }

            _dropdownListViewHeight = value;
            RaisePropertyChanged(nameof(DropdownListViewHeight));
        }
    }

    public string StateCode
    {
        get => _stateCode;
        set
        {
            if (string.Equals(_stateCode, value, StringComparison.Ordinal))
            {
                return;
            }
            _stateCode = value;
            OnPropertyChanged(nameof(StateCode));
        }
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Raises this class's own PropertyChanged event for the given property name.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Returns the picked file, or null when the picker is cancelled or throws; exceptions are
    /// logged, not rethrown.
    /// </summary>
    private static async Task<FileResult> PickAndShow(PickOptions options)
    {
        try
        {
            FileResult result;
            result = await FilePicker.PickAsync(options);
            return result;
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
        return null;
    }

    public static BotConnectorService BotService { get; set; }

    /// <summary>
    /// Searches addresses only once at least 3 characters are typed. A cached token is used, or a
    /// new one is fetched and saved to the cache. Results are filtered by the code FetchStateCode
    /// settles on and capped by the count of 3 passed to the service.
    /// </summary>
    public async Task GetPropertyAddress()
    {
        try
        {
            if (!string.IsNullOrEmpty(PropertySearchText) && PropertySearchText.Length >= 3)
            {
                string? Token = _services.AppCache.State.MelissaToken;
                if (string.IsNullOrEmpty(Token))
                {
                    Token = await _services.UserService.GetMelissaToken();
                    PowerSnap.Helpers.AppStorageHelper.SaveMelissaToken(_services, Token);
                }
                FetchStateCode();
                var response = await _services.UserService.GetMelissaData(PropertySearchText, Token, 3, StateCode);
                // A null result list becomes empty, so the counts below are 0 and the dropdown
                // hides.
                PropertyAddressList = response.Data.Item1 ?? new ObservableCollection<PropertyAddress>();
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // The result count is sent as text; iOS gets an extra message on its own token
                    // before the shared one.
                    WeakReferenceMessenger.Default.Send(PropertyAddressList.Count.ToString(), "PropAddressDropdowniOSVisible");
                }
                WeakReferenceMessenger.Default.Send(PropertyAddressList.Count.ToString(), "PropAddressDropdownVisible");
                IsDropdownVisible = PropertyAddressList.Count > 0;
                // Each row counts 45 units, so 4 results give a height of 180 and none gives 0.
                DropdownListViewHeight = 45 * PropertyAddressList.Count;
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Settles StateCode once per search text. A non-blank code, such as one picked through the
    /// state buttons, is kept. With more than 3 known states, or no calculator state during the
    /// quote flow, it becomes null and the search gets no state filter. Otherwise the calculator
    /// state's name is matched to a code, or the first listed state is used when there is no
    /// calculator state.
    /// </summary>
    private void FetchStateCode()
    {
        if (!string.IsNullOrWhiteSpace(StateCode))
        {
            return;
        }

        if (_services.AppCache.State.StatesList.Count > 3 || (App.CalculatorState == null && App.IsQuoteChatFlow))
        {
            // A null code is blank, so this check runs again on every later search.
            StateCode = null;
            return;
        }
        StateCode = string.Empty;
        var selectedState = string.Empty;
        selectedState = App.CalculatorState;
        if (!string.IsNullOrEmpty(selectedState) || !string.IsNullOrWhiteSpace(selectedState))
        {
            // For example "New York!" becomes "New York", which then matches the state name
            // exactly, case ignored.
            selectedState = RemoveSpecialChars(selectedState);
            // A state named exactly wins over one whose name only appears in the text.
            var state = _services.AppCache.State.StatesList.Find(s => selectedState.Equals(s.StateName, StringComparison.OrdinalIgnoreCase))
                ?? _services.AppCache.State.StatesList.Find(s => selectedState.Contains(s.StateName, StringComparison.OrdinalIgnoreCase));
            if (state != null)
            {
                StateCode = state.StateCode;
            }
        }
        else
        {
            // With no calculator state, the first listed state's name is searched; it contains its
            // own name, so its own code is the result unless an earlier state's name is part of
            // it.
            selectedState = _services.AppCache.State.StatesList[0].StateName;
            var state = _services.AppCache.State.StatesList.Find(s => selectedState.Contains(s.StateName, StringComparison.OrdinalIgnoreCase));
            if (state != null)
            {
                StateCode = state.StateCode;
            }
        }
    }

    /// <summary>
    /// Keeps ASCII letters, digits, spaces and underscores and removes all else, so "St. Louis, MO"
    /// becomes "St Louis MO". A match running longer than 100 ms throws RegexMatchTimeoutException.
    /// </summary>
    private static string RemoveSpecialChars(string input)
           => Regex.Replace(input, "[^0-9a-zA-Z\\ _]", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100));

    /// <summary>
    /// Handles each batch from the connector. Because it is async void, all of its failures are
    /// caught and logged here and the connector never sees them.
    /// </summary>
    public async void OnBotMessageReceived(List<BotMessageModel> msgs, IEnumerable<Activity> activities)
    {
        try
        {
            // Any "EXPIRED" message in the batch restarts the session and drops the rest of the
            // batch.
            if (msgs.Exists(x => x.Content == "EXPIRED"))
            {
                await RestartChatBot();
                return;
            }

            if (msgs.Count > 0)
            {
                // A user message last in the batch means a bot reply is still due, so the typing
                // indicator stays on.
                IsBotTypingEnable = msgs[^1].ISent; // if bot has sent a message , typing will turn off, otherwise it will enable
            }

            if (activities.Any())
            {
                // With only one message there is no previous message, so none of the choices
                // below match.
                var index = msgs.IndexOf(msgs[^1]);
                var previousMsg = index > 0 ? msgs[index - 1].Content : string.Empty;
                // After one of these three answers the entry and buttons stay locked and the
                // indicator shows, whatever the bot's last activity offers.
                if (previousMsg.Equals("Listing") || previousMsg.Equals("Selling") || previousMsg.Equals("Both"))
                {
                    IsEnableEntry = false;
                    IsEnableGridEntry = false;
                    IsBotTypingEnable = true;
                }
                else
                {
                    // Free text is allowed only when the last activity has no suggested actions;
                    // with suggestions the user must tap a choice.
                    IsEnableEntry = activities.Last().SuggestedActions == null;
                    IsEnableGridEntry = IsEnableEntry; // If activities suggested actions are not null, the entry options are not shown to the chatbot user
                }
            }

            // Skips empty messages, the echo of the user's last text (already added by
            // EnableDisableControls) and the two named prompts, then saves the updated
            // conversation to the cache.
            foreach (var msg in msgs.Where(msg => msg.Content != null && msg.Content != PreviousMessage && !Equals(msg.Content, "Upload Contract") && !Equals(msg.Content, "Add More")))
            {
                LoadConversationContent(msg);
            }
            PowerSnap.Helpers.AppStorageHelper.SaveBotMessage(_services, BotMessages);
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Fills the placeholders, sets input states and triggers the side effects tied to particular
    /// bot texts, then adds the message on the main thread. temp and msg are the same object, so
    /// every replacement edits msg in place.
    /// </summary>
    private void LoadConversationContent(BotMessageModel msg)
    {
        var temp = msg;
        // The check includes the "!" but the replacement does not, so "Hi
        // $Default_User_First_Name!" becomes "Hi " + first name + "!".
        if (msg.Content.Contains("$Default_User_First_Name!"))
        {
            BotCompanyName = _services.AppCache.State.UserInfo.CompanyCode;
            temp.Content = temp.Content.Replace("$Default_User_First_Name", _services.AppCache.State.UserInfo.FirstName);
        }
        else if (msg.Content.Contains("$Default_Company_Name"))
        {
            // Keeps a company code already stored and falls back to the user's code only when none
            // is set.
            BotCompanyName = CustomTernaryOperator(string.IsNullOrEmpty(BotCompanyName), _services.AppCache.State.UserInfo.CompanyCode, BotCompanyName);
            temp.Content = temp.Content.Replace("$Default_Company_Name", _services.AppCache.State.SelectedCompanyName);
        }

        // A bot message that repeats the stored property address and offers buttons puts the chat
        // into the confirm-address state that SendMessage checks for "Yes" or "No".
        if (!string.IsNullOrWhiteSpace(App.PropertyAddress) && msg.Content.Contains(App.PropertyAddress))
        {
            if (msg.ButtonCollection != null)
            {
                IsEnableGridEntry = false;
                IsPropertyAddress = true;
                IsEnableEntry = false;
            }
        }
        // The bot's echo of the address is kept but hidden.
        if (msg.Content == App.PropertyAddress && !msg.ISent)
        {
            msg.BotContentVisibility = false;
        }
        if (msg.Content.Contains("$Default_EmailId"))
        {
            // The unique number is a 14-digit 12-hour timestamp followed by a random number from 0
            // to 9998, as GetInt32's upper bound is excluded; it names the order inbox address
            // shown to the user.
            DocumentEmailUniqueNumber = DateTime.Now.ToString("yyyyMMddhhmmss") + RandomNumberGenerator.GetInt32(0, 9999).ToString();
            _email = "Orders_" + DocumentEmailUniqueNumber + "@orders-inbox.example";
            temp.Content = temp.Content.Replace("$Default_EmailId", _email);
            var InputData = DashBoardPageViewModel.InputString;
            
            // Both flags are reset before the draft order is saved, so this save is recorded as
            // not submitted and without an upload.
            IsBotOrderSubmit = false;
            IsFileUploaded = false;
            var SendOrderDetailsToDatabase = new Dictionary<string, string>
            {
                ["ConversationId"] = BotConnectorService.ConversationId,
                ["FileName"] = FileName,
                ["Stream64Encoded"] = Base64EncodedStreamString,
                ["WaterMark"] = BotConnectorService.WaterMark,
                ["DocumentEmailUniqueNumber"] = DocumentEmailUniqueNumber,
                ["EmailCopiedDateTime"] = EmailCopiedDateTime,
                ["DeviceDensity"] = App.DeviceDensity,
                ["DeviceType"] = App.DeviceType
            };

            // Started without waiting, so the chat goes on while the save runs; the flags are read
            // when the task runs, while the dictionary already holds the values from above.
            _ = Task.Run(() => _services.ChatBotService.SaveBotOrder(
                _services,
                SendOrderDetailsToDatabase,
                IsFileUploaded,
                BotConnectorService.OrderDetail,
                IsBotOrderSubmit,
                InputData,App.CalculatorCode));
        }
        // This bot question switches the chat to the address look-up entry instead of free text.
        if (msg.Content == "What is the subject property address?" && !msg.ISent)
        {
            IsEnableEntry = false;
            IsEnableGridEntry = true;
            IsPropertyAddressEntry = true;
        }

        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            try
            {
                AddMessage(temp, msg);
                // "Got it!" continues locally: with several states pending, the state choice is
                // shown once; otherwise a stored property address is sent to the bot on the user's
                // behalf. Neither happens after a file upload.
                if (msg.Content == "Got it!" && App.IsMutipleState && !IsFileUploaded)
                {
                    App.IsMutipleState = false;
                    ShowStateOptions();
                }
                else if (msg.Content == "Got it!" && !string.IsNullOrWhiteSpace(App.PropertyAddress) && !IsFileUploaded)
                {
                    await BotService.SendMessageAsync(App.PropertyAddress, _services.AppCache.State.UserInfo.FirstName);
                    IsEnableEntry = true;
                    IsEnableGridEntry = true;
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        });
    }

    /// <summary>
    /// When both models render the same text, msg is the one added; otherwise temp is added.
    /// </summary>
    private void AddMessage(BotMessageModel temp, BotMessageModel msg)
    {
        if (temp.ToString() != msg.ToString())
        {
            BotMessages.Add(temp);
        }
        else
        {
            BotMessages.Add(msg);
        }
    }

    /// <summary>
    /// Tells the user the session expired, clears the conversation and the base class data, forces
    /// a fresh connector set-up and then resends the current text so the new session starts.
    /// </summary>
    private async Task RestartChatBot()
    {
        IsBotTypingEnable = false;
        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Session has expired.  Please enter your information again.", "OK", null, true);
        BotMessages = new ObservableCollection<BotMessageModel>();
        ClearData();
        BotConnectorService.Started = false;
        await BotConnectorService.SetUpAsync();
        await BotService.SendMessageAsync(CurrentMessage, _services.AppCache.State.UserInfo.FirstName);
    }

    /// <summary>
    /// Sends CurrentMessage or answers it locally, depending on the pending question. A null
    /// message also passes the check, which is the state the constructor's start trigger calls it
    /// in before anything is typed; whitespace-only text is ignored.
    /// </summary>
    private async Task SendMessage()
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(CurrentMessage) || CurrentMessage is null)
            {
                IsBotTypingEnable = true;
                if (BotMessages != null && BotMessages.Count > 0)
                {
                    // Answer buttons on the latest choice message are disabled so an earlier
                    // choice can't be tapped again after moving on.
                    if (BotMessages[^1].ContentType == "Button" || BotMessages[^1].ContentType == "Picker" || BotMessages[^1].ContentType == "DatePicker")
                    {
                        BotMessages[^1].ButtonCollection.ForEach(button =>
                        {
                            button.IsEnable = false;
                        });
                    }
                }
                PreviousMessage = CurrentMessage;
                // The connector is set up before every send; whether it reconnects is decided by
                // BotConnectorService.
                await BotConnectorService.SetUpAsync();
                var message = new BotMessageModel
                {
                    ActivityId = "",
                    Content = CurrentMessage,
                    Time = DateTime.Now,
                    ISent = true,
                    AutomationId = (BotConnectorService.MessageAutomationId++).ToString()
                };
                EnableDisableControls(message);
                // "Yes" to the confirm-address question sends the stored address to the bot
                // instead of the word "Yes".
                if (IsPropertyAddress && CurrentMessage == "Yes")
                {
                    await BotService.SendMessageAsync(App.PropertyAddress, _services.AppCache.State.UserInfo.FirstName);
                    IsPropertyAddress = false;
                }
                else if (IsPropertyAddress && CurrentMessage == "No" || (IsQuoteStatePresent && CurrentMessage == "Yes") || _isStateCodeSelected)
                {
                    await Task.Delay(1000);
                    IsBotTypingEnable = false;
                    IsEnableEntry = false;
                    IsEnableGridEntry = true;
                    IsPropertyAddress = false;
                    IsPropertyAddressEntry = true;
                    UpdateStateCode();
                    if (BotMessages != null)
                    {
                        BotMessages.Add(new BotMessageModel { ActivityId = "", Content = "What is the subject property address?", Time = DateTime.Now, ISent = false, ContentType = "Label", AutomationId = (BotConnectorService.MessageAutomationId++).ToString() });
                    }
                }
                else if (IsQuoteStatePresent && CurrentMessage == "No")
                {
                    // "No" to the quote state makes the user pick a state, or go straight to the
                    // address question if there are more than 3 states.
                    await Task.Delay(1000);
                    ShowStateOptions();
                }
                else
                {
                    await BotService.SendMessageAsync(CurrentMessage, _services.AppCache.State.UserInfo.FirstName);
                }

                CurrentMessage = string.Empty;
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Maps a tapped answer button to its action; a disabled button does nothing. The labels below
    /// must match the bot's button text exactly, including the "\n" breaks.
    /// </summary>
    private async Task ButtonCommandEvent(object buttonTemplate)
    {
        try
        {
            var buttonClass = (ButtonClass)buttonTemplate;
            if (buttonClass.IsEnable == false)
            {
                return;
            }
            var button = buttonClass.ButtonText;
            if (Equals(button, "Upload a File \n (Max 15 MB)") || Equals(button, "Select a File \n (Max 15 MB)"))
            {
                await OpenFileTappedAsync();
            }
            else if (Equals(button, "Send via E-mail \n (Max 15 MB)"))
            {
                // The user bubble shows "Send via E-mail" without the size note, and the UTC time
                // of the choice is kept for the order save.
                CurrentMessage = "Send via E-mail";
                EmailCopiedDateTime = DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture);
                EmailCopiedDateTime = EmailCopiedDateTime.Replace("-", "/");
                await SendMessage();
            }
            else if (Equals(button, "Copy email address"))
            {
                // The order address made in LoadConversationContent goes to the clipboard;
                // EnableDisableControls leaves "Copy email address" out, so no user bubble is
                // added for it.
                await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(_email);
                CurrentMessage = "Copy email address";
                IsEnableEntry = false;
                IsBotTypingEnable = true;
                await SendMessage();
            }
            else if (Equals(button, "I've sent the email"))
            {
                // Once the e-mail is sent, the remove icon on uploaded file bubbles is hidden so
                // the file can no longer be taken back.
                BotMessages.Where(x => x.FileName != null).ToList().ForEach(f =>
                {
                    f.PdfRemoveVisibility = false;
                });
                CurrentMessage = "I've sent the email";
                await SendMessage();
            }
            else if (Equals(button, "Exit") || Equals(button, "All Done"))
            {
                // On Exit Button Click, we don't want to retain the state of this chat, Reset the Order Detail property to its default state.
                BotConnectorService.OrderDetail = new OrderDetails();


                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    WeakReferenceMessenger.Default.Send("", "Exit Chatbot");
                });
                // The automation counters restart at 0 and the conversation is emptied, so the
                // next chat starts fresh; "Exit Chatbot" tells the view to close.
                BotConnectorService.ButtonAutomationId = 0;
                BotConnectorService.MessageAutomationId = 0;
                BotCompanyName = string.Empty;
                BotMessages = new ObservableCollection<BotMessageModel>();
               
            }
            else if (Equals(button, "Submit"))
            {
                // The final save goes out as submitted, with the upload flag as it stands and no
                // e-mail time.
                IsBotOrderSubmit = true;
                var InputData = DashBoardPageViewModel.InputString;
                var SendOrderDetailsToDatabase = new Dictionary<string, string>
                {
                    ["ConversationId"] = BotConnectorService.ConversationId,
                    ["FileName"] = FileName,
                    ["Stream64Encoded"] = Base64EncodedStreamString,
                    ["WaterMark"] = BotConnectorService.WaterMark,
                    ["DocumentEmailUniqueNumber"] = DocumentEmailUniqueNumber,
                    ["EmailCopiedDateTime"] = null,
                    ["DeviceDensity"] = App.DeviceDensity,
                    ["DeviceType"] = App.DeviceType
                };
                _ = Task.Run(() => _services.ChatBotService.SaveBotOrder(
                    _services,
                    SendOrderDetailsToDatabase,
                    IsFileUploaded,
                    BotConnectorService.OrderDetail,
                    IsBotOrderSubmit,
                    InputData,App.CalculatorCode));
                CurrentMessage = button;
                DashBoardPageViewModel.InputString = null;
                await SendMessage();
                // The encoded file is cleared only after the order values were copied into the
                // dictionary, so the save still holds the file.
                Base64EncodedStreamString = string.Empty;
                PowerSnap.Helpers.AppStorageHelper.SaveStartOrderDatetime(_services);
                
            }
            else
            {
                // "Continue" after an upload also locks the file bubbles' remove icons before the
                // text is sent.
                if (Equals(button, "Continue"))
                {
                    {
                        BotMessages.Where(x => x.FileName != null).ToList().ForEach(f =>
                        {
                            f.PdfRemoveVisibility = false;
                        });
                    }
                }
                CurrentMessage = button;
                await SendMessage();
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Adds the user's message and locks all input while the bot answers; an empty text or "Copy
    /// email address" changes nothing.
    /// </summary>
    private void EnableDisableControls(BotMessageModel msg)
    {
        if (!string.IsNullOrEmpty(CurrentMessage) && CurrentMessage != "Copy email address")
        {
            IsEnableEntry = false;
            IsBotTypingEnable = true;
            IsPropertyAddressEntry = false;
            IsEnableGridEntry = false; // While bot is typing, all buttons will be disabled
            BotMessages?.Add(msg);
        }
    }
    /// <summary>
    /// Returns trueValue when the condition holds, else falseValue.
    /// </summary>
    private static string CustomTernaryOperator(bool condition, string trueValue, string falseValue)
    {
        return condition ? trueValue : falseValue;
    }

    /// <summary>
    /// Lets the user pick a PDF of under 15 MB, keeps it as Base64 for the order, writes a copy to
    /// the app-data file and opens the preview. A larger file disables the current buttons and adds
    /// a prompt instead. A cancelled pick returns before the "DisplayPdf" handler is set up.
    /// </summary>
    private async Task OpenFileTappedAsync()
    {
        BotMessages = _services.AppCache.State.BotMessages;
        BotConnectorService.IsFileUpload = true;
        // Only iOS and Android get a PDF filter here.
        var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "com.adobe.pdf"} },
                        { DevicePlatform.Android, new[] { "application/pdf" } }
                    });
        PickOptions options = new PickOptions
        {
            PickerTitle = "Please select a pdf file",
            FileTypes = fileTypes
        };
        filePickerResult = await PickAndShow(options);

        if (filePickerResult == null)
            return;

        var fileInfo = new FileInfo(filePickerResult.FullPath);
        _fileSize = ConvertBytesToMegabytes(fileInfo.Length);
        // For example, 5,242,880 bytes is 5 MB and passes, while 15 MB or more goes to the prompt
        // below.
        if (_fileSize < 15)
        {
            IsFileUploaded = true;
            // A file whose name does not end in "pdf" keeps the old stream, so the data encoded
            // next comes from the previous stream.
            if (filePickerResult.FileName.EndsWith("pdf", StringComparison.OrdinalIgnoreCase))
            {
                StreamValue?.Dispose();
                StreamValue = await filePickerResult.OpenReadAsync();
            }
            ProcessStream();
            FileName = filePickerResult.FileName;
            if (filePickerResult.FullPath != null)
            {
                // ProcessStream has already read the stream to its end; ReadToEnd seeks back to 0
                // on a seekable stream, so the copy holds the whole file, while an unseekable
                // stream would give an empty copy.
                byte[] byteArray = ReadToEnd(StreamValue);
                MemoryStream memstreamValue = new MemoryStream(byteArray);
                filePath = Path.Combine(FileSystem.Current.AppDataDirectory, fileName);
                FileStream file = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite);
                memstreamValue.WriteTo(file);
                file.Close();
                NavigateToViewPdf(filePath);
            }
        }

        else
        {
            foreach (var button in BotMessages[^1].ButtonCollection)
            {
                button.IsEnable = false;
            }
            // Over 15 MB, the prompt shows the size error and offers the upload button again.
            var content = CustomTernaryOperator(_fileSize > 15, "Oops, please upload a file with a maximum size of 15 MB.", string.Empty);
            var isVisibility = _fileSize > 15;
            var buttonCont = CustomTernaryOperator(_fileSize > 15, "Upload a File \n (Max 15 MB)", "Continue");
            var buttonList = new List<ButtonClass>(1)
            {
                new ButtonClass
                {
                    ButtonText = buttonCont,
                    IsEnable = true,
                    
                }
            };
            var addMsg = new BotMessageModel { ActivityId = "Local", Content = content, Time = DateTime.Now, ISent = false, ContentType = "Button", ButtonCollection = buttonList, BotContentVisibility = isVisibility };
            BotMessages.Add(addMsg);
        }
        // The handler is replaced, not added, so one "DisplayPdf" message adds the picked file to
        // the chat only once; the shared IsfileDisplay flag is cleared before use.
        WeakReferenceMessenger.Default.Unregister<string, string>("", "DisplayPdf");
        WeakReferenceMessenger.Default.Register<string, string>("", "DisplayPdf", async (sender, e) =>
        {
            if (Constants.IsfileDisplay)
            {
                Constants.IsfileDisplay = false;
                BotMessages = _services.AppCache.State.BotMessages;
                await DisplayPdf(filePickerResult);
            }
        });
    }

    /// <summary>
    /// Reads the whole stream into an array of its exact length, starting from position 0 when the
    /// stream can seek, and restores the original position in the finally block even when reading
    /// fails.
    /// </summary>
    private static byte[] ReadToEnd(Stream stream)
    {
        long originalPosition = 0;
        if (stream.CanSeek)
        {
            originalPosition = stream.Position;
            stream.Position = 0;
        }

        try
        {
            byte[] readBuffer = new byte[4096];

            int totalBytesRead = 0;
            int bytesRead;

            while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
            {
                totalBytesRead += bytesRead;
                // A full buffer is checked with one extra byte; if more data follows, the buffer
                // doubles and that byte is kept. For 5000 bytes: 4096 fill it, byte 4097 forces
                // growth to 8192, the other 903 follow and the result is cut to 5000.
                if (totalBytesRead == readBuffer.Length)
                {
                    int nextByte = stream.ReadByte();
                    if (nextByte != -1)
                    {
                        byte[] temp = new byte[readBuffer.Length * 2];
                        Buffer.BlockCopy(readBuffer, 0, temp, 0, readBuffer.Length);
                        Buffer.SetByte(temp, totalBytesRead, (byte)nextByte);
                        readBuffer = temp;
                        totalBytesRead++;
                    }
                }
            }
            byte[] buffer = readBuffer;
            if (readBuffer.Length != totalBytesRead)
            {
                buffer = new byte[totalBytesRead];
                Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
            }
            return buffer;
        }
        finally
        {
            if (stream.CanSeek)
            {
                stream.Position = originalPosition;
            }
        }
    }

    /// <summary>
    /// Divides twice by 1024, so 15 MB is 15,728,640 bytes; the division runs in float before
    /// widening to double.
    /// </summary>
    private static double ConvertBytesToMegabytes(long bytes)
    {
        return bytes / 1024f / 1024f;
    }

    /// <summary>
    /// Runs after the preview is confirmed: disables the current buttons, encodes the file again
    /// and, under 15 MB, adds the user's file bubble. It always adds a follow-up, either the size
    /// error with an upload button or a hidden message with a Continue button, and saves the
    /// conversation to the cache.
    /// </summary>
    private async Task DisplayPdf(FileResult result)
    {
        try
        {
            if (result != null)
            {
                foreach (var button in BotMessages[^1].ButtonCollection)
                {
                    button.IsEnable = false;
                }
                var fileInfo = new FileInfo(result.FullPath);
                double fileSize = ConvertBytesToMegabytes(fileInfo.Length);
                // Set even for an oversized file; SaveBotOrder later receives this flag.
                IsFileUploaded = true;
                if (result.FileName.EndsWith("pdf", StringComparison.OrdinalIgnoreCase))
                {
                    StreamValue?.Dispose();
                    StreamValue = await result.OpenReadAsync();
                }
                ProcessStream();
                if (fileSize < 15)
                {
                    FileName = result.FileName;
                    var userMsg = new BotMessageModel { ActivityId = "", Time = DateTime.Now, ISent = true, FileVisibility = true, FileName = result.FileName, AutomationId = (BotConnectorService.MessageAutomationId++).ToString() };
                    BotMessages.Add(userMsg);
                }

                var content = CustomTernaryOperator(fileSize > 15, "Oops, please upload a file with a maximum size of 15 MB.", string.Empty);
                var isVisibility = fileSize > 15;
                var buttonCont = CustomTernaryOperator(fileSize > 15, "Upload a File \n (Max 15 MB)", "Continue");
                var buttonList = new List<ButtonClass>(1) { new ButtonClass { ButtonText = buttonCont, IsEnable = true, AutomationId = "Button" + (BotConnectorService.ButtonAutomationId++).ToString() } };
                var addMsg = new BotMessageModel { ActivityId = "Local", Content = content, Time = DateTime.Now, ISent = false, ContentType = "Button", ButtonCollection = buttonList, BotContentVisibility = isVisibility, AutomationId = (BotConnectorService.MessageAutomationId++).ToString() };
                BotMessages.Add(addMsg);
                PowerSnap.Helpers.AppStorageHelper.SaveBotMessage(_services, BotMessages);
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Stores the path in the static PdfFilePath that the preview popup reads, waits half a second
    /// and then shows the popup on the main thread.
    /// </summary>
    private static async Task NavigateToViewPdf(string filePath)
    {
        PdfFilePath = filePath;
        await Task.Delay(500);
        Object result = null;
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => result = await AppPopupInputService.ShowPdf());
    }

    /// <summary>
    /// With up to 3 known states, offers one button per state code and marks the next answer as a
    /// state choice; with more, it skips the choice and asks for the address directly, matching
    /// FetchStateCode, which uses no state filter then.
    /// </summary>
    private void ShowStateOptions()
    {
        if (_services.AppCache.State.StatesList.Count <= 3)
        {
            IsEnableEntry = false;
            IsBotTypingEnable = false;
            IsPropertyAddressEntry = false;
            IsEnableGridEntry = false;
            _isStateCodeSelected = true;
            var buttonCollection = new List<ButtonClass>();
            foreach (var stateName in _services.AppCache.State.StatesList)
            {
                var stateCode = stateName.StateCode;
                buttonCollection.Add(new ButtonClass { ButtonText = stateCode, IsEnable = true, AutomationId = "Button" + (BotConnectorService.ButtonAutomationId++).ToString() });
            }
            BotMessages.Add(new BotMessageModel { ActivityId = "", Content = "What state is the subject property address in?", Time = DateTime.Now, ISent = false, ContentType = "Button", ButtonCollection = buttonCollection, AutomationId = (BotConnectorService.MessageAutomationId++).ToString() });
        }
        else
        {
            IsBotTypingEnable = false;
            IsEnableEntry = false;
            IsEnableGridEntry = true;
            IsPropertyAddress = false;
            IsPropertyAddressEntry = true;
            BotMessages.Add(new BotMessageModel { ActivityId = "", Content = "What is the subject property address?", Time = DateTime.Now, ISent = false, ContentType = "Label", AutomationId = (BotConnectorService.MessageAutomationId++).ToString() });
        }
    }

    /// <summary>
    /// Ends the quote-state question and, after a state button tap, stores the tapped text as
    /// StateCode; for example, tapping "TX" sets "TX", which FetchStateCode then keeps because it
    /// is not blank.
    /// </summary>
    private void UpdateStateCode()
    {
        if (IsQuoteStatePresent)
        {
            IsQuoteStatePresent = false;
        }

        if (_isStateCodeSelected)
        {
            StateCode = CurrentMessage;
            _isStateCodeSelected = false;
        }
    }

    #endregion
}
