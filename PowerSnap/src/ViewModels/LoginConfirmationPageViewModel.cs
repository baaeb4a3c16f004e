/*
 * Lets a signed-in user confirm or edit the email and phone held in the app cache before
 * continuing to tenant selection, or sign back in with biometrics instead. Navigation query
 * attributes seed the email, phone, toggle state, fingerprint color and switch visibility, and the
 * email and phone setters recompute the fingerprint color from the cached user. Confirm validates
 * the input, asks the user to approve any changed field, checks a new phone for duplicates, stores
 * the pending values in the cache and asks the login service for the tenant type to pick the next
 * login route. The fingerprint command acts only while the color equals the theme's background
 * color string; a successful biometric check refreshes the access token and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PowerSnap.Helpers;
using PowerSnap.Helpers.Auth;
using PowerSnap.Views;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using static Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.ViewModels
{
    public class LoginConfirmationPageViewModel : ViewModelBase, IQueryAttributable
    {
        private readonly AuthClient _authClient;
        /// <summary>
        /// Set only from the "LoginNewUser" query key; when true and the last visited page is not
        /// "TeamScreen", going back opens the dashboard route instead of popping one page.
        /// </summary>
        private bool _newUser = false;

        #region Commands
        public CustomDelegateTimerCommand ConfirmButtonClickCommand { get; }

        public CustomDelegateTimerCommand GoToPreviousPageCommand { get; }
        #endregion
        /// <summary>
        /// Holds either the theme's "backgroundColorString" resource value, which lets
        /// ShowBiometric run, or "#808080", which makes the fingerprint tap do nothing.
        /// </summary>
        private string fingerPrintColor;
        public string FingerPrintColor
        {
            get
            {
                return fingerPrintColor;
            }
            set
            {
                if (string.Equals(fingerPrintColor, value, StringComparison.Ordinal))
                    return;
                fingerPrintColor = value;
                RaisePropertyChanged(nameof(FingerPrintColor));
            }

        }
        private string _loginConfirmationEmail;
        public string LoginConfirmationEmail
        {
            get
            {
                return this._loginConfirmationEmail;
            }
            set
            {
                if (string.Equals(this._loginConfirmationEmail, value, StringComparison.Ordinal))
                    return;
                // The color is enabled only when both flags are validated, the incoming email and
                // the stored phone match the cached user, and biometrics were skipped; any other
                // case greys it. The check runs before the field is stored, so it uses the new
                // value here. Example: with cached user a@x / 555, both validated and skipped,
                // setting the email to b@x gives "#808080".
                if (_services.AppCache.State.UserInfo.EmailValidated &&
                    _services.AppCache.State.UserInfo.PhoneValidated &&
                    _services.AppCache.State.UserInfo.Email == value &&
                    _services.AppCache.State.UserInfo.Phone == LoginConfirmationPhone
                    && _services.AppCache.State.BiometricSkipped)
                    this.FingerPrintColor = Application.Current.Resources["backgroundColorString"].ToString();
                else
                    this.FingerPrintColor = "#808080";

                this._loginConfirmationEmail = value;
                RaisePropertyChanged(nameof(LoginConfirmationEmail));
            }
        }

        private string _loginConfirmationPhone;
        public string LoginConfirmationPhone
        {
            get
            {
                return this._loginConfirmationPhone;
            }
            set
            {
                if (string.Equals(this._loginConfirmationPhone, value, StringComparison.Ordinal))
                    return;
                // Mirrors the email setter with the roles swapped. ApplyQueryAttributes sets the
                // email first, so that setter compares against the old phone; this setter then
                // recomputes the color with both new values, before the query's own
                // FingerPrintColor overwrites it.
                if (_services.AppCache.State.UserInfo.EmailValidated &&
                    _services.AppCache.State.UserInfo.PhoneValidated &&
                    _services.AppCache.State.UserInfo.Email == LoginConfirmationEmail &&
                    _services.AppCache.State.UserInfo.Phone == value
                    && _services.AppCache.State.BiometricSkipped)
                    this.FingerPrintColor = Application.Current.Resources["backgroundColorString"].ToString();
                else
                    this.FingerPrintColor = "#808080";
                this._loginConfirmationPhone = value;
                RaisePropertyChanged(nameof(this.LoginConfirmationPhone));
            }
        }
        private CustomDelegateTimerCommand<string> biometricToggleCommand;

        public CustomDelegateTimerCommand<string> BiometricToggleCommand
        {
            get => biometricToggleCommand;
            set
            {
                if (object.Equals(biometricToggleCommand, value))
                    return;

                biometricToggleCommand = value;
                RaisePropertyChanged(nameof(BiometricToggleCommand));
            }
        }
        private bool _isBiometricSwitchVisible;

        /// <summary>Whether the biometric sign-in switch shows: the caller passes the user's biometric setting.</summary>
        public bool IsBiometricSwitchVisible
        {
            get => _isBiometricSwitchVisible;
            set
            {
                // There is no equality guard here, so every assignment raises PropertyChanged,
                // even when the value is unchanged.
                _isBiometricSwitchVisible = value;
                RaisePropertyChanged(nameof(IsBiometricSwitchVisible));
            }
        }

        private CustomDelegateTimerCommand biometricReLaunchCommand;

        public CustomDelegateTimerCommand BiometricReLaunchCommand
        {
            get => biometricReLaunchCommand;
            set
            {
                if (object.Equals(biometricReLaunchCommand, value))
                    return;

                biometricReLaunchCommand = value;
                RaisePropertyChanged(nameof(BiometricReLaunchCommand));
            }
        }

        public LoginConfirmationPageViewModel(IPowerSnapApiServices services, AuthClient client, IAppSettings appSettings) : base(services, appSettings)
        {
            this._authClient = client;
            // Every command's can-execute predicate returns true, so whether a command is enabled
            // never depends on page state.
            ConfirmButtonClickCommand = new CustomDelegateTimerCommand(ConfirmButtonTapped, () => true);
            GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoBackAction, () => true);
            BiometricToggleCommand = new CustomDelegateTimerCommand<string>(LoginConfirmationPageToggleSwitch, eventId => true);
            BiometricReLaunchCommand = new CustomDelegateTimerCommand(ShowBiometric, () => true);

        }

        protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            // Unless the base reports the new-user login page, the biometric toggle is reset each
            // time the page is navigated into.
            if (!IsLoginNewUserPage)
                BiometricToggled = false;
            AppLogger.SetScreenAndClassName("Login Confirmation Screen", nameof(LoginConfirmationPageViewModel));
            await base.OnShellNavigatingIn(sender, args);
        }

        private async Task ConfirmButtonTapped()
        {
            // Starts empty so that, when nothing changed and the service already ran in the final
            // else branch, the "Ok" check below fails and the service does not run a second time.
            string okResponse = string.Empty;
            var validationMessage = ValidateEditor();
            if (validationMessage != null)
            {
                await Renvetor.ELLETEC.Mobile.Core.Helpers.ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppPopupInputService.ShowMessageOkAlertPopup("Alert", validationMessage, "OK", null, true));
                return;
            }

            // A field counts as changed when it differs from the cached user. Example: if both
            // differ, one popup names the new email and the new phone. Only an "Ok" answer
            // continues; Cancel leaves everything as it is.
            if (LoginConfirmationPhone != _services.AppCache.State.UserInfo.Phone && LoginConfirmationEmail != _services.AppCache.State.UserInfo.Email)
            {
                okResponse = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Confirm", "Your email address will be updated to ", "Ok", "Cancel", false,
                    " and your mobile number will be updated to ", LoginConfirmationEmail, LoginConfirmationPhone);
            }
            else if (LoginConfirmationEmail != _services.AppCache.State.UserInfo.Email)
            {
                okResponse = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Confirm", "Your email address will be updated to ", "Ok", "Cancel", false, "", LoginConfirmationEmail, "");
            }
            else if (LoginConfirmationPhone != _services.AppCache.State.UserInfo.Phone)
            {
                okResponse = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Confirm", "Your mobile number will be updated to ", "Ok", "Cancel", false, "", "", LoginConfirmationPhone);
            }
            else
            {
                await ConfirmButtonTappedService();
            }

            if (okResponse.Equals("Ok"))
            {
                await ConfirmButtonTappedService();
            }
        }

        private async Task ConfirmButtonTappedService()
        {
            // Clears the validated flag for whichever field differs from the cached user, so a
            // changed value has to be validated again.
            User lastUserInfo = _services.AppCache.State.UserInfo;
            if (LoginConfirmationEmail != _services.AppCache.State.UserInfo.Email)
                lastUserInfo.EmailValidated = false;
            if (LoginConfirmationPhone != _services.AppCache.State.UserInfo.Phone)
                lastUserInfo.PhoneValidated = false;
            // The login overrides are cleared first, so an unchanged confirmation leaves them null
            // and NavigateToTenantPage falls back to the cached user's values.
            _services.AppCache.State.LoginEmail = null;
            _services.AppCache.State.LoginPhoneNumber = null;

            if ((LoginConfirmationEmail != _services.AppCache.State.UserInfo.Email) || (LoginConfirmationPhone != _services.AppCache.State.UserInfo.Phone))
            {
                _services.AppCache.State.LoginEmail = LoginConfirmationEmail;
                _services.AppCache.State.LoginPhoneNumber = LoginConfirmationPhone;
                // Only a changed phone is checked with the server. A "Duplicate" user code shows
                // an alert and restores the cached phone into the field, which also recomputes the
                // fingerprint color, then stops before the cache save and navigation.
                if (_services.AppCache.State.LoginPhoneNumber != _services.AppCache.State.UserInfo.Phone)
                {
                    var deviceuserresponse = await _services.UserService.GetDeviceUserId(App.DeviceDensity, App.DeviceType, GetDeviceId(), _services.AppCache.State.LoginPhoneNumber);

                    if (deviceuserresponse.Data.UserCode == "Duplicate")
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "This mobile number is already associated with an account. Please enter in a valid phone number to continue.", "OK", null, true);
                        LoginConfirmationPhone = _services.AppCache.State.UserInfo.Phone;
                        return;
                    }
                }
                await _services.AppCache.Save();
            }

            // The spinner stays up through the tenant lookup; NavigateToTenantPage hides it only
            // on its error path.
            AppSpinner.ShowLoading(false);
            await NavigateToTenantPage();
        }

        string ValidateEditor()
        {
            // Surrounding spaces are trimmed out of the email property itself, so the trimmed text
            // is what gets stored and compared later. The phone is trimmed only for the check. The
            // phone is checked first, so when both are invalid only the contact number message
            // appears.
            if (LoginConfirmationEmail.EndsWith(' ') || LoginConfirmationEmail.StartsWith(' '))
                LoginConfirmationEmail = LoginConfirmationEmail.Trim();

            string phoneNo = LoginConfirmationPhone.Trim();
            if (!ValidationHelpers.IsValidPhoneNumber(phoneNo))
            {
                return "Enter valid Contact Number";
            }
            if (!ValidationHelpers.IsValidEmail(LoginConfirmationEmail.Trim()))
            {
                return "Enter valid EmailID";
            }
            return null;
        }

        private async Task NavigateToTenantPage()
        {
            try
            {
                // Uses the pending login email and phone when ConfirmButtonTappedService set them,
                // otherwise the cached user's values.
                User user = new User { FirstName = _services.AppCache.State.UserInfo.FirstName, LastName = _services.AppCache.State.UserInfo.LastName, Email = _services.AppCache.State.LoginEmail ?? _services.AppCache.State.UserInfo.Email, Phone = _services.AppCache.State.LoginPhoneNumber ?? _services.AppCache.State.UserInfo.Phone };

                var tenantTypeResponse = await _services.LoginService.GetTenantType(user, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.CompanyCode);
                // Data.Item1 carries the tenant response and Item2 the error. When Item1 is null,
                // the spinner is hidden and Item2's description, if any, is queued as a
                // recoverable error shown as a message. Exceptions go to HandleUIError.
                if (tenantTypeResponse.Data.Item1 != null)
                {
                    TenantTypeResponse tenantTypeRes = tenantTypeResponse.Data.Item1;
                    // Tenant type "Renvetor" goes through LoginNavigation tagged "confirm_button";
                    // any other type takes the B2C-or-new-user path. Both receive the email as
                    // trimmed by ValidateEditor.
                    if (tenantTypeRes.TenantTypeInfo.TenantType == "Renvetor")
                    {
                        await LoginNavigation(LoginConfirmationEmail, tenantTypeRes, "confirm_button", _authClient);
                    }
                    else
                    {
                        await NavigateToB2COrNewUserLogin(LoginConfirmationEmail, tenantTypeRes, _authClient);
                    }
                }
                else
                {
                    AppSpinner.HideLoading();
                    AppErrorService.AddError(tenantTypeResponse.Data.Item2?.ErrorDescription, ErrorAction.ShowMessage, ErrorSeverity.Recoverable,
                        "confirm_button", null, null, null);
                    await AppErrorService.ProcessErrors();
                }
            }
            catch (Exception exception)
            {
                HandleUIError(exception, true, ErrorAction.ShowMessage);
            }
        }

        private async Task GoBackAction()
        {
            // Nothing happens when no last page is recorded. From "TeamScreen", a set OnAppKilled
            // flag is cleared and the dashboard route opens, otherwise the root opens. A new user
            // goes to the dashboard, and anyone else pops one page. The first two branches are not
            // awaited.
            if (LastVisitedPage != null)
            {
                if (LastVisitedPage.Equals("TeamScreen"))
                {
                    if (App.OnAppKilled)
                    {
                        App.OnAppKilled = false;
                        ThreadingHelpers.InvokeOnMainThread(async () =>
                            await AppNavigationService.GoToAsync("//roottab/dashboard/dashboardpage", true));
                    }
                    else
                        ThreadingHelpers.InvokeOnMainThread(async () => await AppNavigationService.GoToRootAsync(true));
                }
                else if (_newUser)
                {
                    ThreadingHelpers.InvokeOnMainThread(async () =>
                        await AppNavigationService.GoToAsync("//roottab/dashboard/dashboardpage", true));
                }
                else
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await AppNavigationService.GoBackAsync(true));
                }
            }
        }
        private async Task LoginConfirmationPageToggleSwitch(string eventid)
        {
            // The toggle handler runs on the main thread, and the command's task completes when it
            // finishes.
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () => await ToggleSwitch(eventid));
        }

        private async Task ShowBiometric()
        {
            try
            {
                // The color acts as the enable flag: unless it equals the theme's background color
                // string, a tap does nothing.
                if (FingerPrintColor == Application.Current.Resources["backgroundColorString"].ToString())
                {
                    AppSpinner.ShowLoading(false);
                    var biometricResult = await PowerSnap.Helpers.BiometricHelper.GetBiometricAuthResult();
                    if (biometricResult)
                    {
                        TrackEventDetails("biometric_success", "Biometric Success", "user_id", _services.AppCache.State.UserInfo.UserId);
                        // Uses the cached tenant details and refresh token; a non-empty Item1 is
                        // taken as the new access token.
                        var response = await _services.LoginService.RefreshAccessToken(_services.AppCache.State.CurrentTenantDetails,
                            _services.AppCache.State.AuthInfo.RefreshToken);

                        if (!string.IsNullOrEmpty(response.Data.Item1))
                        {
                            AuthInfo lastAuthInfo = _services.AppCache.State.AuthInfo;
                            lastAuthInfo.AccessToken = response.Data.Item1;
                            TrackEventDetails("refresh_token_success", "Refresh token success", "user_id", _services.AppCache.State.UserInfo.UserId);
                            // Biometric login info is saved before the updated auth info.
                            // Navigation then follows the same rules as GoToPreviousPageCommand.
                            await PowerSnap.Helpers.AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, true, true);
                           
                            await PowerSnap.Helpers.AppStorageHelper.SaveAuthInfo(_services, lastAuthInfo);
                            await GoBackAction();
                        }
                        else
                        {
                            // On a refresh failure, the stored biometric info is updated with
                            // false and the icon is greyed, so later taps are ignored until the
                            // email or phone setter enables it again.
                            await PowerSnap.Helpers.AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, false);
                            FingerPrintColor = "#808080";
                            TrackEventDetails("refresh_token_failure", "Refresh token failure", "user_id", _services.AppCache.State.UserInfo.UserId);

                                AppSpinner.HideLoading();
                        }
                    }
                    else
                    {
                        // A failed or cancelled biometric check shows an alert only on Android
                        // when the helper reports too many attempts; the spinner is hidden either
                        // way.
                        await ShowTooManyAlertPopUp();
                        AppSpinner.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ErrorAction.ShowMessage);
            }
        }

        private static async Task ShowTooManyAlertPopUp()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android && BiometricHelper.IsTooManyAttempts)
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "You have exceeded maximum attempts to login with biometric. Please wait 30 seconds or login with user name and password.", "OK", null, true);
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // When "LoginNewUser" is present, only that flag is read and the query is left
            // uncleared. Otherwise all five keys must be present with the right types, or the
            // indexer or cast throws. The query's FingerPrintColor is applied last and overrides
            // the color the setters computed. The dictionary is cleared after reading.
            if (query != null && query.Count > 0)
            {
                if (query.TryGetValue("LoginNewUser", out object value))
                {
                    // Reads through the indexer rather than the out value; both give the same
                    // object, unboxed to bool here.
                    this._newUser = (bool)query["LoginNewUser"];
                    return;
                }

                this.LoginConfirmationEmail = (string)query["LoginConfirmationEmail"];
                this.LoginConfirmationPhone = (string)query["LoginConfirmationPhone"];
                this.BiometricToggled = (bool)query["BiometricToggled"];
                this.FingerPrintColor = (string)query["FingerPrintColor"];
                this.IsBiometricSwitchVisible = (bool)query["IsBiometricSwitchVisible"];
                query.Clear();
            }
        }
    }
}
