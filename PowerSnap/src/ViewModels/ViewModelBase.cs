using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;
using PowerSnap.Helpers;
using PowerSnap.Helpers.Auth;
using PowerSnap.Interfaces;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Helpers;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels;

/// <summary>
/// Base of the app's view models: the services, the shell-navigation hooks that AppShell's messages feed, and the steps
/// (sign-in, one-time codes, commissions, app rating, notification defaults) that several pages share.
/// </summary>
public abstract class ViewModelBase : INotifyPropertyChanged
{
    public readonly IPowerSnapApiServices _services;
    public readonly IAppSettings _appSettings;

    private Company _companyDetails;
    private string _companyCode;
    private Guid _companyGuid;
    private Calculator _selectedCalculator;
    private bool _biometricToggled;
    private bool _isLoginNewUserPage;
    private static bool _isEnableEntry;
    private bool _isDropdownVisible;
    private ObservableCollection<PropertyAddress> _propertyAddressList = new ObservableCollection<PropertyAddress>();

    protected ViewModelBase(IPowerSnapApiServices services, IAppSettings appSettings)
    {
        _services = services;
        _appSettings = appSettings;
        RegisterShellNavigation();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #region Services

    public INavigationService AppNavigationService => ServiceHelper.GetService<INavigationService>();

    public static IPopupInputService AppPopupInputService => ServiceHelper.GetService<IPopupInputService>();

    public static IProgressSpinner AppSpinner => ServiceHelper.GetService<IProgressSpinner>();

    public static IErrorService AppErrorService => ServiceHelper.GetService<IErrorService>();

    public static IAppLogger AppLogger => ServiceHelper.GetService<IAppLogger>();

    public static IAuthManager AuthManager => ServiceHelper.GetService<IAuthManager>();

    public static IInitialiserService AppInitialiserService => ServiceHelper.GetService<IInitialiserService>();

    protected static IAnalyticsService AnalyticsService => ServiceHelper.GetService<IAnalyticsService>();

    protected static ILoginProvider LoginProvider => ServiceHelper.GetService<ILoginProvider>();

    protected static ILoginHelper LoginHelper => ServiceHelper.GetService<ILoginHelper>();

    #endregion

    #region Shared state

    /// <summary>The page the user left for a sign-in or a one-time code, so that the flow can return to it.</summary>
    public static string LastVisitedPage { get; set; }

    /// <summary>The file card opened last: the dashboard sets it, the file card page reads and updates its badges.</summary>
    public static FileCardDetailResponse SelectedFileItem { get; set; }

    /// <summary>The unread total over all file cards, lowered as the user opens badges.</summary>
    public static int UpdatedTotalBadgeCount { get; set; }

    /// <summary>The type of the view model whose page the shell navigated to last.</summary>
    public static Type CurrentViewModelType { get; private set; }

    public Company CompanyDetails
    {
        get => _companyDetails;
        set
        {
            _companyDetails = value;
            RaisePropertyChanged(nameof(CompanyDetails));
        }
    }

    public string CompanyCode
    {
        get => _companyCode;
        set
        {
            _companyCode = value;
            RaisePropertyChanged(nameof(CompanyCode));
        }
    }

    public Guid CompanyGuid
    {
        get => _companyGuid;
        set
        {
            _companyGuid = value;
            RaisePropertyChanged(nameof(CompanyGuid));
        }
    }

    public Calculator SelectedCalculator
    {
        get => _selectedCalculator;
        set
        {
            _selectedCalculator = value;
            RaisePropertyChanged(nameof(SelectedCalculator));
        }
    }

    public bool BiometricToggled
    {
        get => _biometricToggled;
        set
        {
            if (_biometricToggled == value)
                return;
            _biometricToggled = value;
            RaisePropertyChanged(nameof(BiometricToggled));
        }
    }

    public bool IsLoginNewUserPage
    {
        get => _isLoginNewUserPage;
        set
        {
            _isLoginNewUserPage = value;
            RaisePropertyChanged(nameof(IsLoginNewUserPage));
        }
    }

    /// <summary>
    /// Whether the chat's text entry is enabled. Shared, so that the dashboard can set it before the chat opens.
    /// </summary>
    public bool IsEnableEntry
    {
        get => _isEnableEntry;
        set
        {
            _isEnableEntry = value;
            RaisePropertyChanged(nameof(IsEnableEntry));
        }
    }

    /// <summary>Whether the address look-up's list of matches shows.</summary>
    public bool IsDropdownVisible
    {
        get => _isDropdownVisible;
        set
        {
            if (_isDropdownVisible == value)
                return;
            _isDropdownVisible = value;
            RaisePropertyChanged(nameof(IsDropdownVisible));
        }
    }

    /// <summary>The addresses the look-up found for the text typed so far.</summary>
    public ObservableCollection<PropertyAddress> PropertyAddressList
    {
        get => _propertyAddressList;
        set
        {
            _propertyAddressList = value;
            RaisePropertyChanged(nameof(PropertyAddressList));
        }
    }

    #endregion

    #region Property change

    public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        RaisePropertyChanged(propertyName);
        return true;
    }

    #endregion

    #region Shell navigation

    /// <summary>
    /// AppShell sends "{route}OnShellNavigatingIn/Out" and "{route}OnShellNavigated", the route being the page's name in
    /// lower case; a view model answers for the page named after it (LoginPageViewModel for "loginpage").
    /// Each view model is a single instance, so each registers once.
    /// </summary>
    private void RegisterShellNavigation()
    {
        var route = GetType().Name.Replace("ViewModel", string.Empty).ToLowerInvariant();
        WeakReferenceMessenger.Default.Register<ViewModelBase, ShellNavigatingEventArgs, string>(this, $"{route}OnShellNavigatingIn",
            async (vm, args) =>
            {
                CurrentViewModelType = vm.GetType();
                // A value handed on for this page (GoToAsync<T>, SetInitialiser) is set before the page's own steps.
                AppInitialiserService?.Initialise(vm);
                await vm.RunNavigationHook(() => vm.OnShellNavigatingIn(route, args));
            });
        WeakReferenceMessenger.Default.Register<ViewModelBase, ShellNavigatingEventArgs, string>(this, $"{route}OnShellNavigatingOut",
            async (vm, args) =>
            {
                await vm.RunNavigationHook(() => vm.OnShellNavigatingOut(route, args));
            });
        WeakReferenceMessenger.Default.Register<ViewModelBase, ShellNavigatedEventArgs, string>(this, $"{route}OnShellNavigated",
            async (vm, args) =>
            {
                await vm.RunNavigationHook(() => vm.OnShellNavigated(route, args));
            });
    }

    private async Task RunNavigationHook(Func<Task> hook)
    {
        try
        {
            await hook();
        }
        catch (Exception ex)
        {
            HandleUIError(ex);
        }
    }

    protected virtual Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args) => Task.CompletedTask;

    protected virtual Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args) => Task.CompletedTask;

    protected virtual Task OnShellNavigated(string sender, ShellNavigatedEventArgs args) => Task.CompletedTask;

    /// <summary>Runs after a page's own navigating-to steps; a page adds its own steps by overriding.</summary>
    protected virtual Task HandleNavigatingToAsync(string sender, ShellNavigatingEventArgs args) => Task.CompletedTask;

    /// <summary>Runs after a page's own navigated-to steps; a page adds its own steps by overriding.</summary>
    protected virtual Task HandleNavigatedToAsync(string sender, ShellNavigatingEventArgs args) => Task.CompletedTask;

    #endregion

    #region Errors and analytics

    /// <summary>
    /// Logs the exception and hides the spinner; with showError the error service shows it with the given action.
    /// </summary>
    protected void HandleUIError(Exception exception, bool showError = false,
        ViewModelError.ErrorAction errorAction = ViewModelError.ErrorAction.ShowMessage)
    {
        AppLogger?.LogException(exception);
        AppSpinner?.HideLoading();
        if (!showError)
            return;
        AppErrorService.AddError(exception.Message, errorAction, ViewModelError.ErrorSeverity.Error, string.Empty, null, null, exception);
        _ = AppErrorService.ProcessErrors();
    }

    /// <summary>
    /// Logs an analytics event with its description and, when given, one more parameter.
    /// </summary>
    protected static void TrackEventDetails(string eventName, string eventDetails, string paramName = null, string paramValue = null)
    {
        var parameters = new Dictionary<string, string> { ["event_details"] = eventDetails ?? string.Empty };
        if (!string.IsNullOrEmpty(paramName))
            parameters[paramName] = paramValue ?? string.Empty;
        AnalyticsService?.LogEvent(string.IsNullOrEmpty(eventName) ? "app_event" : eventName, parameters);
    }

    protected static Task ShowAppVersionMismatchAlert()
    {
        return AppPopupInputService.ShowMessageOkAlertPopup("Update Required",
            "A newer version of PowerSnap is available. Please update the app to continue.", "OK", null, true);
    }

    #endregion

    #region Device and time

    protected static string GetDeviceId()
    {
        return new PowerSnap.Platforms.GetDeviceInfo().GetDeviceID().Result;
    }

    /// <summary>The current time in US Eastern time, the time the app-rating server keeps.</summary>
    protected static DateTime GetEstDateTime()
    {
        foreach (var zoneId in new[] { "America/New_York", "Eastern Standard Time" })
        {
            try
            {
                return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, zoneId);
            }
            catch (TimeZoneNotFoundException)
            {
            }
        }
        return DateTime.UtcNow.AddHours(-5);
    }

    protected static T DeepClone<T>(T source)
    {
        return source == null ? default : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source));
    }

    protected static T CustomTernaryOperator<T>(bool condition, T trueValue, T falseValue)
    {
        return condition ? trueValue : falseValue;
    }

    #endregion

    #region Address look-up and chat

    /// <summary>
    /// Takes the address the user picked from the look-up: the list closes and the address is kept for the order.
    /// </summary>
    protected void PropertyAddressChosen(PropertyAddress propertyAddress)
    {
        IsDropdownVisible = false;
        PropertyAddressList = new ObservableCollection<PropertyAddress>();
        if (propertyAddress != null)
            App.PropertyAddress = propertyAddress.DisplayAddress;
    }

    /// <summary>
    /// Forgets the finished or closed chat: its conversation, order details and attached file.
    /// </summary>
    protected void ClearData()
    {
        PowerSnap.ViewModels.ChatBot.BotConnectorService.ConversationId = null;
        PowerSnap.ViewModels.ChatBot.BotConnectorService.WaterMark = string.Empty;
        PowerSnap.ViewModels.ChatBot.BotConnectorService.OrderDetail = new OrderDetails();
        PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.FileName = null;
        PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.Base64EncodedStreamString = string.Empty;
        PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.DocumentEmailUniqueNumber = string.Empty;
        PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.IsFileUploaded = false;
        PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.IsBotOrderSubmit = false;
        App.PropertyAddress = string.Empty;
    }

    #endregion

    #region Notification settings

    /// <summary>True when this device has a push registration.</summary>
    protected bool CheckNotificationRegisterToken()
    {
        var token = DeviceInfo.Platform == DevicePlatform.iOS
            ? _services.AppCache.State.IosDeviceToken
            : _services.AppCache.State.AndroidNotificationRegId;
        return !string.IsNullOrEmpty(token);
    }

    public static bool IsContainSettings(List<object> menuList)
    {
        return menuList != null && menuList.OfType<Item>().Any(x => x.Text == "Notification Settings");
    }

    /// <summary>
    /// Saves the default notification preferences (push on) once for a user whose device is registered for push.
    /// </summary>
    protected async Task CheckAndInsertDefaultSettings()
    {
        if (_services.AppCache.State.MessageNotificationDefaultSettingsSaved)
            return;
        var user = _services.AppCache.State.UserInfo;
        var preferences = new[] { "Document", "Task", "Messaging" }
            .Select(type => new NotificationPreference { Type = type, PushEnabled = "1", TextEnabled = "0", EmailEnabled = "0" })
            .ToList();
        var response = await _services.UserService.SaveNotificationSettings(App.DeviceDensity, App.DeviceType,
            user?.CompanyCode, user?.UserId, user?.UserCode, preferences);
        if (response.IsOK() && response.Data != null)
            AppStorageHelper.SaveMessageNotificationDefaultSettings(_services, true);
    }

    /// <summary>Opens the notification settings with the user's saved preferences, the page's switches by name.</summary>
    protected async Task NavigateToNotificationSettingsPage()
    {
        var user = _services.AppCache.State.UserInfo;
        var response = await _services.UserService.GetNotificationSettings(App.DeviceDensity, App.DeviceType,
            user?.CompanyCode, user?.UserId, user?.UserCode);
        var navigationParameter = new Dictionary<string, object>();
        var preferences = response.IsOK() ? response.Data.Item1?.Preference : null;
        if (preferences?.Count > 0)
        {
            foreach (var (type, prefix) in new[] { ("Document", "Document"), ("Task", "Progress"), ("Messaging", "Message") })
            {
                var preference = preferences.Find(x => x.Type == type);
                navigationParameter[prefix + "Push"] = preference?.PushEnabled == "1";
                navigationParameter[prefix + "Text"] = preference?.TextEnabled == "1";
                navigationParameter[prefix + "Email"] = preference?.EmailEnabled == "1";
            }
        }
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            await AppNavigationService.NavigateToAsync("NotificationSettingsPage", navigationParameter));
    }

    /// <summary>Asks for the push permission and registers the device's token for the signed-in user.</summary>
    protected void NotificationPermission()
    {
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            try
            {
                await Permissions.RequestAsync<Permissions.PostNotifications>();
                PowerSnap.Platforms.RegisterNotificationToken.RegisterToken(_services.AppCache.State.UserInfo?.UserId);
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        });
    }

    #endregion

    #region Commissions

    /// <summary>
    /// The user's commissions, each one falling back to the company's default when the user has none.
    /// </summary>
    protected Task<(string buyersCommission, string sellersCommission, string totalCommission, string otherCommission)> FetchCommissionValue()
    {
        var user = _services.AppCache.State.UserInfo;
        var defaults = _services.AppCache.State.CompanyCommision ?? new List<Commision>();
        string Pick(string userValue, string name) =>
            !string.IsNullOrWhiteSpace(userValue) ? userValue : defaults.Find(x => x?.CommisionName == name)?.CommisionValue;

        var buyers = Pick(user?.BuyerCommissionValue, "BuyerCommission");
        var sellers = Pick(user?.SellersCommissionValue, "SellerCommission");
        var others = Pick(user?.OtherCommissionValue, "OtherCommission");
        var total = !string.IsNullOrWhiteSpace(user?.TotalCommisionValue)
            ? user.TotalCommisionValue
            : Renvetor.ElneLia.Mobile.Core.Helpers.CalculatorDataParser.UpdateTotalCommission(buyers, sellers);
        return Task.FromResult((buyers, sellers, total, others));
    }

    /// <summary>Puts the commissions into the calculator's inputs of the same names.</summary>
    protected async Task<(ObservableCollection<CalculatorControl>, ObservableCollection<CalculatorControl>)> AssignCommissionValueinList(
        ObservableCollection<CalculatorControl> inputControls, ObservableCollection<CalculatorControl> additionalInputControls)
    {
        var (buyers, sellers, total, others) = await FetchCommissionValue();
        var values = new Dictionary<string, string>
        {
            ["BuyerCommission"] = buyers,
            ["SellerCommission"] = sellers,
            ["TotalCommission"] = total,
            ["OtherCommission"] = others
        };
        foreach (var control in (inputControls ?? new ObservableCollection<CalculatorControl>()).Concat(additionalInputControls ?? new ObservableCollection<CalculatorControl>()))
        {
            if (control?.ControlId != null && values.TryGetValue(control.ControlId, out var value) && value != null)
                control.DefaultValue = value;
        }
        return (inputControls, additionalInputControls);
    }

    #endregion

    #region App rating

    /// <summary>The app-rating configuration, fetched once from the server and kept in App and the cache.</summary>
    protected async Task<AppRatingConfigDetails> GetAppRatingConfigDetail()
    {
        if (App.AppRatingConfigDetail != null)
            return App.AppRatingConfigDetail;
        var response = await _services.AppRatingService.AppRatingConfig(_services.AppCache.State.UserInfo?.UserId, GetDeviceId());
        if (response.IsOK() && response.Data != null)
        {
            App.AppRatingConfigDetail = response.Data;
            AppStorageHelper.SaveAppRatingConfig(_services, response.Data);
        }
        return App.AppRatingConfigDetail ?? _services.AppCache.State.AppRatingConfigDetails ?? new AppRatingConfigDetails();
    }

    /// <summary>
    /// Shows the rating popup when the survey is on and its interval has passed since the last one.
    /// </summary>
    protected async Task ShowAppRatingPopup(string eventDetails)
    {
        var config = (await GetAppRatingConfigDetail())?.AppRatingConfig;
        var model = _services.AppCache.State.AppRatingModel;
        if (config == null || !config.SurveyEnabled || model == null)
            return;
        if ((DateTime.Now - model.AppRatingDateTime).TotalMinutes < model.AppRatingIntervalDaysInMin)
            return;
        TrackEventDetails("AppRating_Show", eventDetails, "user_id", _services.AppCache.State.UserInfo?.UserId);
        AppStorageHelper.SaveAppRatingDateTime(_services, DateTime.Now);
        AppStorageHelper.SaveAppRatingIntervalDays(_services, config.SurveyAcceptedInterval);
        await AppPopupInputService.ShowAppRatingView();
    }

    #endregion

    #region Sign-in and one-time codes

    /// <summary>
    /// Turns the biometric sign-in switch; it turns on only where the device offers biometrics.
    /// </summary>
    protected async Task ToggleSwitch(string eventId)
    {
        if (!BiometricToggled && !await BiometricHelper.CheckBiometricAccess())
        {
            TrackEventDetails(eventId, "Biometric not available", "user_id", _services.AppCache.State.UserInfo?.UserId);
            await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
                "Biometric sign-in is not set up on this device. Please enable it in your device settings.", "OK", null, true);
            return;
        }
        BiometricToggled = !BiometricToggled;
        TrackEventDetails(eventId, BiometricToggled ? "Biometric enabled" : "Biometric disabled", "user_id", _services.AppCache.State.UserInfo?.UserId);
    }

    /// <summary>
    /// Signs the user in with the tenant's identity provider and keeps the tokens; a changed phone number is verified by
    /// a one-time code first, otherwise the user's details are saved and the flow returns.
    /// </summary>
    protected async Task LoginNavigation(string email, TenantTypeResponse tenantTypeResponse, string eventId, AuthClient authClient)
    {
        try
        {
            AppSpinner.ShowLoading();
            var authInfo = await LoginProvider.LoginAsync(email, tenantTypeResponse);
            AppSpinner.HideLoading();
            if (authInfo == null || !authInfo.IsAuthorized)
            {
                TrackEventDetails(eventId, "Login failed", "user_id", _services.AppCache.State.UserInfo?.UserId);
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Sign in did not complete. Please try again.", "OK", null, true);
                return;
            }

            var isSmsFactor = !string.IsNullOrEmpty(authInfo.IdToken) && LoginHelper.IsSmsFactor(authInfo.IdToken);
            await AppStorageHelper.SaveAuthInfo(_services, authInfo);
            await AppStorageHelper.SaveLoginandBiometricInfo(_services, tenantTypeResponse.TenantTypeInfo,
                isEmailAuthenticated: true, isPhoneAuthenticated: isSmsFactor, isBiometricSkipped: BiometricToggled);
            TrackEventDetails(eventId, "Login success", "user_id", _services.AppCache.State.UserInfo?.UserId);

            var phone = _services.AppCache.State.LoginPhoneNumber;
            if (!isSmsFactor && !string.IsNullOrEmpty(phone) && phone != _services.AppCache.State.UserInfo?.Phone)
            {
                await NavigateToOtpPage(LastVisitedPage, true);
                return;
            }
            await SetUserInfoInDb(eventId);
        }
        catch (Exception ex)
        {
            HandleUIError(ex, true);
        }
    }

    /// <summary>
    /// Another tenant's users sign in the same way once their account exists; a user the tenant has just created goes
    /// to the new-user page first.
    /// </summary>
    protected async Task NavigateToB2COrNewUserLogin(string email, TenantTypeResponse tenantTypeResponse, AuthClient authClient)
    {
        if (string.Equals(tenantTypeResponse.UserCreated, "Y", StringComparison.OrdinalIgnoreCase)
            || string.Equals(tenantTypeResponse.UserCreated, "true", StringComparison.OrdinalIgnoreCase))
        {
            AppSpinner.HideLoading();
            var navigationParameter = new Dictionary<string, object>
            {
                ["EmailId"] = email,
                ["TenantTypeResponse"] = tenantTypeResponse
            };
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                await AppNavigationService.NavigateToAsync("LoginNewUserPage", navigationParameter, true));
            return;
        }
        await LoginNavigation(email, tenantTypeResponse, "b2c_login", authClient);
    }

    /// <summary>Opens the one-time-code page for the phone number the user signs in with.</summary>
    protected async Task NavigateToOtpPage(string lastVisitedPage, bool isUserDataFound)
    {
        LastVisitedPage = lastVisitedPage ?? LastVisitedPage;
        var user = _services.AppCache.State.UserInfo;
        var navigationParameter = new Dictionary<string, object>
        {
            ["MobileNumber"] = _services.AppCache.State.LoginPhoneNumber ?? user?.Phone ?? string.Empty,
            ["NavigatedFrom"] = "LoginConfirmationPage",
            ["ParentContentView"] = "Authorization",
            ["HeaderTitle"] = "Authorization",
            ["IsAuthPage"] = true,
            ["IsUserDataFound"] = isUserDataFound,
            ["UserId"] = user?.UserId,
            ["UserCode"] = user?.UserCode
        };
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            await AppNavigationService.NavigateToAsync("VerifyOtpPage", navigationParameter, true));
    }

    /// <summary>
    /// Saves the signed-in user's confirmed email and phone on the server, then returns to the page that asked for the
    /// sign-in (the Files tab of the dashboard by default).
    /// </summary>
    protected async Task SetUserInfoInDb(string eventId)
    {
        var state = _services.AppCache.State;
        var user = state.UserInfo.ShallowCopy();
        user.Email = state.LoginEmail ?? user.Email;
        user.Phone = state.LoginPhoneNumber ?? user.Phone;
        user.PhoneValidated = true;
        user.PhoneValidatedDateTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
        user.BiometricEnabled = BiometricToggled || user.BiometricEnabled;
        // The pictures go up only when the profile page changes them: their fields hold an upload, not the URLs kept here.
        var request = user.ShallowCopy();
        request.ProfilePicUrl = null;
        request.CompanyLogoPicUrl = null;
        var response = await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, request);
        if (!response.IsOK())
        {
            AppSpinner.HideLoading();
            AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ShowMessage, ViewModelError.ErrorSeverity.Error, eventId, null, null, null);
            await AppErrorService.ProcessErrors();
            return;
        }
        state.UserInfo = user;
        state.LoginEmail = null;
        state.LoginPhoneNumber = null;
        await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, false, false, true, true);
        TrackEventDetails(eventId, "User information saved", "user_id", user.UserId);
        AppSpinner.HideLoading();

        var route = LastVisitedPage switch
        {
            "TeamScreen" => "TeamsScreen",
            "AddTeamMate" => "AddTeamMatePage",
            _ => "//roottab/dashboard/dashboardpage"
        };
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.GoToAsync(route, true));
    }

    /// <summary>Sends a one-time code to the user's email address.</summary>
    protected async Task SendEmailOtp(User user)
    {
        var response = await _services.OtpService.SendEmailOtp(App.DeviceDensity, App.DeviceType, user);
        if (response.Data.Item2 != null)
        {
            TrackEventDetails("send_email_otp", response.Data.Item2.ErrorDescription, "user_id", user?.UserId);
            await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.Data.Item2.ErrorDescription, "OK", null, true);
        }
        else if (response.Data.Item1 == null)
        {
            TrackEventDetails("send_email_otp", response.ErrorMessage, "user_id", user?.UserId);
        }
    }

    #endregion
}
