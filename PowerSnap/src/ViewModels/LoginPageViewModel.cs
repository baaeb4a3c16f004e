/*
 * Runs the app's startup login flow each time this page is navigated into. Login first checks
 * App.SystemAnimationDisabled; if set, it shows an alert and opens the accessibility settings.
 * Otherwise LoginNavigation looks up the device user, migrates old app data, and branches on the
 * migration result to OTP verification, the profile page, the company list or the dashboard. On
 * Android, messenger channels let platform code either quit the app or resume the flow after the
 * settings visit. The steps share _services.AppCache.State.UserInfo, updating it and saving the
 * cache as they go.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices;
using PowerSnap.Platforms;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using AppStorageHelper = PowerSnap.Helpers.AppStorageHelper;

namespace PowerSnap.ViewModels;

public class LoginPageViewModel : ViewModelBase
{
    /// <summary>
    /// Login calls ResetTimer in its finally block, so the timer is reset on every exit path,
    /// including early return and exceptions.
    /// </summary>
    public CustomDelegateTimerCommand LoginCommand { get; }

    public LoginPageViewModel(IPowerSnapApiServices services,
        IAppSettings appSettings) : base(services, appSettings)
    {
        LoginCommand = new CustomDelegateTimerCommand(Login, () => true);
        // The handlers are registered only on Android, on the string channels "TerminateApp" and
        // "LoginApp". WeakReferenceMessenger holds this view model weakly.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            WeakReferenceMessenger.Default.Register<object, string, string>(this, "TerminateApp",
                async (sender, arg) => { await TerminateAppPopup(); });
            WeakReferenceMessenger.Default.Register<object, string, string>(this, "LoginApp",
                async (sender, arg) =>
                {
                    // Later resumes leave the user where they are, until Login sends them to the settings again.
                    App.AccebilitySettingsVisited = false;
                    // Uses the cached user ID, or the literal "new_user_login" when UserInfo is
                    // null.
                    TrackEventDetails("settings_remove_animations_User_Disabled",
                    "User Disabled Device Remove Animation", "user_id",
                    _services.AppCache.State.UserInfo?.UserId ?? "new_user_login");
                    // Skips Login's animation check and goes straight to the device lookup and
                    // migration flow.
                    await LoginNavigation();
                });
        }
    }
    protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
    {

        await base.OnShellNavigatingIn(sender, args);
        // Login runs on every navigation into the page, after the base class has finished its own
        // handling.
        await Login();
    }

    private async Task Login()
    {
        try
        {
            if (App.SystemAnimationDisabled)
            {
                TrackEventDetails("settings_remove_animations_On",
                "Found System Device Remove Animation as Enabled", "user_id",
                _services.AppCache.State.UserInfo?.UserId ?? "new_user_login");

                await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
                    "To launch the app, please disable the “Remove Animations” settings. Please go to your settings screen, search for “Remove Animations” and disable.",
                    "Settings",
                    null, false);

                // The flag is cleared before the settings open, so the next Login call reaches
                // LoginNavigation unless something sets it again. AccebilitySettingsVisited marks
                // the pending visit, which the LoginApp handler clears.
                App.SystemAnimationDisabled = false;
                App.AccebilitySettingsVisited = true;
                var buttonaction = new AppSettingsInterface();
                buttonaction.OpenAccessibilitySettings();
                // Returns without calling LoginNavigation. On Android the LoginApp message handler
                // continues the flow later.
                return;
            }
            await LoginNavigation();
        }
        catch (Exception ex)
        {
            // Any exception marks the migration as not completed before the error is shown.
            _services.AppCache.State.IsAppCMigrationCompleted = false;
            HandleUIError(ex, true);
        }
        finally
        {
            LoginCommand.ResetTimer();
        }
    }



    private async Task LoginNavigation()
    {
        try
        {
            // The first lookup is keyed on the device ID with an empty phone number.
            var response = await _services.UserService.GetDeviceUserId(App.DeviceType, App.DeviceDensity,
                GetDeviceId(),
                string.Empty);

            // The flags are checked in order: success, cookie error, commission error, then the
            // rest. For example, (false, false, true, false) leads to the company list.
            // splitSheetError is not checked by any branch.
            var (isSuccess, cookieError, commissionError, splitSheetError) =
                await Helpers.AppStorageHelper.GetAllOldAppDataAndSaveToStorage(_services, response);

            // Written to app state before branching, whatever branch follows.
            _services.AppCache.State.IsAppCMigrationCompleted = isSuccess;
            if (isSuccess)
            {
                await NavigateToWelcomeorAuthorization(response);
            }
            else if (cookieError)
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // Opens the profile page with the commission section hidden.
                    await AppNavigationService.GoToAsync<ProfilePageViewModel>("ProfilePage".ToLower(), vm => vm.IsCommissionVisible = false, true);
                });
            }
            else if (commissionError)
            {
                await NavigateCompanyList();
            }
            else
            {
                // Reached when migration did not report success and neither the cookie nor the
                // commission flag is set.
                AppLogger.LogInfo("GetAllOldAppDataAndSaveToStorage", "Info",
                    "Old data migrated successfully.");
                var result = await GetUserInformation();
                if (result)
                {
                    await DashboardNavigation();
                }
                else
                {
                    AppLogger.LogInfo("GetUserInformation", "Info",
                        "User profile not retrieved.");
                    // Shown when GetUserInformation returns false, which includes the app-version
                    // mismatch case where its own alert has already appeared.
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
                        "Problem in retrieving user data. Please try after some time.",
                        "OK", null, true);
                }
            }
            // Runs after every branch, so errors queued by the branch methods are shown here as
            // well.
            await AppErrorService.ProcessErrors();
        }
        catch (Exception ex)
        {
            // Exceptions are only logged; the user sees no message from this method.
            AppLogger.LogException(ex);
        }
    }

    private async Task NavigateToWelcomeorAuthorization(ServiceResponse<DeviceUserResponse> response)
    {
        // A failed device lookup is queued and shown immediately; no navigation follows.
        if (response.Status == ServiceStatus.Error)
        {
            AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ErrorComponent,
                ViewModelError.ErrorSeverity.Error);
            await AppErrorService.ProcessErrors();
        }
        else
        {
            // Ensures UserInfo exists before the property reads and writes below.
            _services.AppCache.State.UserInfo ??= new Renvetor.ElneLia.Mobile.Models.User();

            // ERR_001 goes to the welcome page only when no company code is cached; with a company
            // code it falls through to the phone lookup.
            if (response.Data.UserId == "ERR_001")
            {
                if (string.IsNullOrEmpty(_services.AppCache.State.UserInfo?.CompanyCode))
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        await AppNavigationService.GoToAsync("WelcomeLaunchPage",
                        true));
                    _services.AppCache.State.IsNavigatedFrom = "WelcomeLaunchPage";
                    await _services.AppCache.Save();

                    AppLogger.LogInfo("DeviceId Case", "Info",
                        response.Message);
                    return;
                }
            }

            //For multiple user case :If old data is not migrated due to multiple user case then Need to find userid based on phone number
            if (!string.IsNullOrEmpty(_services.AppCache.State.UserInfo?.CompanyCode))
            {
                // The device-ID response is replaced by a lookup keyed on the cached phone number,
                // and the new response supplies the identity written below.
                response = new ServiceResponse<DeviceUserResponse>();
                response = await _services.UserService.GetDeviceUserId(App.DeviceType,
                    App.DeviceDensity,
                    string.Empty, _services.AppCache.State.UserInfo?.Phone);
                //To Track this is multiple device user case
                if (response.Data.UserId != _services.AppCache.State.UserInfo.UserId)
                    App.MultipleDeviceCase = true;
                AppLogger.LogInfo("DeviceId Case", "Info",
                    "Old data found.");
            }
            else
            {
                AppLogger.LogInfo("DeviceId Case", "Info",
                    "Old data not found.");
            }

            // Overwrites the cached identity with whichever response is current; these values are
            // saved only at the end of the method.
            _services.AppCache.State.UserInfo.UserId = response.Data.UserId;
            _services.AppCache.State.UserInfo.UserCode = response.Data.UserCode;
            _services.AppCache.State.UserInfo.Phone = response.Data.PhoneNo;

            // Everything VerifyOtpPage receives, including the phone number and user ID from the
            // final response.
            var navigationParameter = new Dictionary<string, object>
            {
                ["MobileNumber"] = response.Data.PhoneNo,
                ["NavigatedFrom"] = "LoginPage",
                ["ParentContentView"] = "Authorization",
                ["HeaderTitle"] = "Authorization",
                ["IsAuthPage"] = true,
                ["IsUserDataFound"] = true,
                ["UserId"] = response.Data.UserId,
                ["UserCode"] = response.Data.UserCode
            };
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
             {
                 await AppNavigationService.NavigateToAsync("VerifyOtpPage",
                     navigationParameter, true);
             });
            // Recorded and saved after the navigation call completes.
            _services.AppCache.State.IsNavigatedFrom = "LoginPage";
            await _services.AppCache.Save();
        }
    }

    private async Task NavigateCompanyList()
    {
        AppLogger.LogInfo("LoginViewModel", "Info", "GetCompany called from NavigateCompanyList");
        var response = await _services.CompanyService.GetCompanyList();

        // The version alert needs the error text to contain AppVersionError and Data.Item2 to be
        // true; otherwise the status check below decides.
        if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("AppVersionError") &&
            response.Data.Item2)
        {
            await ShowAppVersionMismatchAlert();
            return;
        }
        if (response.Status == ServiceStatus.OK)
        {
            var commissions = response.Data.Item1.AppInfo.Commision;
            var emailTemplates = response.Data.Item1.AppInfo.EmailTemplate;
            // Commissions and email templates are stored before navigating, so they are in storage
            // when the company list opens.
            await AppStorageHelper.SaveCommissionsEmailTemplateData(_services, commissions, emailTemplates);

            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                // The triple-slash route makes companylistpage an absolute route. The initializer
                // fills the target view model's company list and user details.
                await AppNavigationService.GoToAsync<CompanyListPageViewModel>("///companylistpage", vm =>
                {
                                vm.CompanyList = response.Data.Item1.CompanyList;
                                vm.UserDetails = _services.AppCache.State.UserInfo;
                            }, true);
            });
        }
        else
        {
            AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ErrorComponent,
                    ViewModelError.ErrorSeverity.Error);
            await AppErrorService.ProcessErrors();
        }
    }

    private async Task DashboardNavigation()
    {
        try
        {
            // The profile is fetched only when the user ID is empty or the company GUID is
            // Guid.Empty. A failed fetch is queued with AppExit severity and stops the method.
            if (string.IsNullOrEmpty(_services.AppCache.State.UserInfo.UserId) ||
                _services.AppCache.State.UserInfo.CompanyGUID == Guid.Empty)
            {
                var resGetUser = await _services.UserService.GetUserAsync(App.DeviceDensity, App.DeviceType,
                    _services.AppCache.State.UserInfo.CompanyGUID, _services.AppCache.State.UserInfo.CompanyCode,
                    _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.UserCode);
                if (resGetUser.IsOK() is false || resGetUser.Data.Item1?.UserInfo == null)
                {
                    AppErrorService.AddError(resGetUser.ErrorMessage ?? "Problem in getting user information", ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                    await AppErrorService.ProcessErrors();
                    return;
                }
                // Copies the server identity into the cache and saves it before the company
                // details call uses it.
                _services.AppCache.State.UserInfo.UserId = resGetUser.Data.Item1.UserInfo.UserId;
                _services.AppCache.State.UserInfo.CompanyCode = resGetUser.Data.Item1.UserInfo.CompanyCode;
                _services.AppCache.State.UserInfo.CompanyGUID = resGetUser.Data.Item1.UserInfo.CompanyGUID;
                await _services.AppCache.Save();
            }

            // Snapshots the cached identity so the request and the navigation parameters use the
            // same values.
            string userid = _services.AppCache.State.UserInfo.UserId;
            string userCode = _services.AppCache.State.UserInfo.UserCode;
            Guid companyGuid = _services.AppCache.State.UserInfo.CompanyGUID;
            string companyCode = _services.AppCache.State.UserInfo.CompanyCode;

            AppLogger.LogInfo("LoginViewModel", "Info", "GetCompanyDetails called from DashboardNavigation");
            var response = await _services.CompanyService.GetCompanyDetails(companyGuid, companyCode,
                App.DeviceType,
                App.DeviceDensity, userCode, userid, "Y");

            // Error handling runs in order: version mismatch shows an alert, a deactivated company
            // code shows the message and then the company list, and anything else goes to the
            // error service. Every one of these paths returns.
            if (response.Status == ServiceStatus.Error)
            {

                if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("AppVersionError"))
                {
                    await ShowAppVersionMismatchAlert();
                    return;
                }
                else if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("ERR_DEACTIVATEDCOMPANYCODE"))
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
                                    response.Message,
                                    "OK", null, true);
                    await NavigateCompanyList();
                    return;
                }
                else
                {
                    AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ErrorComponent,
                            ViewModelError.ErrorSeverity.Error);
                    await AppErrorService.ProcessErrors();
                    return;
                }

            }
            // States are saved only when present. Calculators and the document list are passed on
            // even when null.
            if (response.Data.States != null)
            {
                await PowerSnap.Helpers.AppStorageHelper.SaveCompanyDetails(_services, response.Data.States);
            }
            await PowerSnap.Helpers.AppStorageHelper.SaveCompanyInfo(_services, response.Data?.Calculators, response.Data?.DocList);
            await PowerSnap.Helpers.AppStorageHelper.SaveSelectedFiltervalue(_services, _services.AppCache.State.SelectedFilesValue, _services.AppCache.State.SelectedDatesValue, _services.AppCache.State.IsSharedWithMeSelected.GetValueOrDefault());
            Helpers.AppStorageHelper.SaveCompanyFeature(_services, response.Data.CompanyFeature.GetValueOrDefault());
            PowerSnap.Helpers.AppColorSchemeHelper.SetColorScheme(response.Data.ColorScheme);
            App.UserAuthenticatedExpiryInMinutes = response.Data.UserAuthenticatedExpiryInMinutes;

            // Queued on the main thread without awaiting, so the logo resource may be set after
            // navigation starts.
            ThreadingHelpers.InvokeOnMainThread(() => { Microsoft.Maui.Controls.Application.Current.Resources["CompanyImage"] = response.Data.CompanyLogoUrlWhite; });

            // A fixed 500 ms pause after the storage updates, before navigating to the dashboard.
            await Task.Delay(500);
            var navigationParameter = new Dictionary<string, object>
            {
                ["CompanyGUID"] = companyGuid,
                ["CompanyDetails"] = response.Data,
                ["DashBoardViewIsVisible"] = false,
                ["ResetTabs"] = true,
                ["IsFirstSplash"] = false
            };
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.NavigateToAsync("//roottab/dashboard/dashboardpage",
                     navigationParameter, true);
            });
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Returns true only when the profile was fetched, looks valid and was saved.
    /// </summary>
    private async Task<bool> GetUserInformation()
    {
        AppLogger.LogInfo("LoginViewModel", "Info", "GetUserInformation for OLD Data");
        var responseGetProfile = await _services.UserService.GetUserAsync(App.DeviceDensity, App.DeviceType,
            _services.AppCache.State.UserInfo.CompanyGUID,
            _services.AppCache.State.UserInfo.CompanyCode, _services.AppCache.State.UserInfo.UserId,
            _services.AppCache.State.UserInfo.UserCode);

        // The version alert needs AppVersionError in the error text and Data.Item2 true; the
        // caller also treats the false result as a failure.
        if (!string.IsNullOrEmpty(responseGetProfile.ErrorMessage) && responseGetProfile.ErrorMessage.Contains("AppVersionError") && responseGetProfile.Data.Item2)
        {
            await ShowAppVersionMismatchAlert();
            return false;
        }
        // Treated as a failure when the call is not OK, the user code is null, or the user code
        // contains "Error:".
        if (!responseGetProfile.IsOK() || responseGetProfile.Data.Item1?.UserInfo?.UserCode == null ||
            (!string.IsNullOrEmpty(responseGetProfile.Data.Item1.UserInfo.UserCode) && responseGetProfile.Data.Item1.UserInfo.UserCode.Contains("Error:")))
        {
            return false;
        }

        // The server's user ID fills the cache only when the cache has none.
        if (_services.AppCache.State.UserInfo.UserId == null)
        {
            _services.AppCache.State.UserInfo.UserId = responseGetProfile.Data.Item1.UserInfo.UserId;
            await _services.AppCache.Save();
        }

        // The cached user ID always takes precedence. For example, cached "A" and server "B"
        // results in "A" being stored.
        responseGetProfile.Data.Item1.UserInfo.UserId = _services.AppCache.State.UserInfo.UserId;
        responseGetProfile.Data.Item1.UserInfo.IsProfileDataUploaded = true;

        // A failed save is reported as a UI error and the method returns false.
        bool saveResult = await PowerSnap.Helpers.AppStorageHelper.SetUserInfo(_services, responseGetProfile.Data.Item1.UserInfo);
        if (!saveResult)
        {
            HandleUIError(new Exception("Problem in saving user information"), true);
            return false;
        }

        return true;
    }

    public async Task TerminateAppPopup()
    {
        // Runs only while App.SystemAnimationDisabled is set; otherwise the TerminateApp message
        // has no effect.
        if (App.SystemAnimationDisabled)
        {
            TrackEventDetails("settings_remove_animations_User_Denied",
            "User Denied to Disable Device Remove Animation", "user_id",
            _services.AppCache.State.UserInfo?.UserId ?? "new_user_login");

            await AppPopupInputService.ShowMessageOkAlertPopup("Alert",
               "To launch the app, please disable the “Remove Animations” settings. Please go to your settings screen, search for “Remove Animations” and disable.",
              "OK",
              null, false);
            //On click of popup button close the application
            Microsoft.Maui.Controls.Application.Current.Quit();
        }
    }
}
