/*
 * Drives a one-time-password screen that verifies either a mobile number by SMS or an email
 * address, chosen by EmailVerificationFlag. ApplyQueryAttributes copies the navigation values into
 * bindable properties, and OnPageLoad relies on those values to pick the wording and, in phone
 * mode, to send a code at once. Typing runs OtpEntry, which enables Verify at six characters.
 * VerifyOtp then calls the OTP service, updates the cached user and navigates according to
 * NavigatedFrom. ShowError and ClearErrors share the error label state, and the loading spinner is
 * shown and hidden around each service call.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable so navigation parameters arrive through ApplyQueryAttributes.
    /// Every bindable property below follows one pattern: an equal value is ignored and change
    /// notification is raised only on a real change.
    /// </summary>
    public class VerifyOtpPageViewModel :  ViewModelBase, IQueryAttributable
    {
        /// <summary>
        /// Holds the Status text returned by email verification; VerifyOtp treats only the exact
        /// string "true" as success.
        /// </summary>
        private string _EmailVerifyOtp;
        private string _EmailText;
        /// <summary>
        /// Set only from the NewUser route value; this user record is passed to the email OTP send
        /// and verify calls.
        /// </summary>
        private User _NewUser;
        private int _MobileEmailFont;
        private string _Email;
        private string _FirstName;
        private string _LastName;


        private bool _EmailVerificationFlag;
        private bool _OtpEmailVerificationFlag;
        private string _MobileNumber;
        private string _MobileNumberFormat;
        private string _MobileNumberFullFormat;
        private string _ParentContentView;
        private string _HeaderTitle;
        private string _Otp;
        private bool _IsAuthPage;
        private bool _EditPhoneNoLink;
        private bool _IsBtnVerifyEnabled;
        private bool _IsUserDataFound;
        private string _MobileLast4Digit;
        private string _DescriptionLabel;
        private string _NavigatedFrom;
        private string _UserId;
        private string _UserCode;

        private bool _PowerSnapLogoVisible;

        private CustomDelegateTimerCommand _VerifyOtpCommand;
        private CustomDelegateTimerCommand _ResendOtpCommand;
        private CustomDelegateTimerCommand _GoToPreviousPageCommand;
        private CustomDelegateTimerCommand _OtpEntryCommand;
        private CustomDelegateTimerCommand _SendOtpCommand;

        public string EmailVerifyOtp
        {
            get => _EmailVerifyOtp;
            set
            {
                if (_EmailVerifyOtp == value) return;
                _EmailVerifyOtp = value;
                RaisePropertyChanged(nameof(EmailVerifyOtp));
            }
        }

        public string EmailText
        {
            get => _EmailText;
            set
            {
                if (_EmailText == value) return;
                _EmailText = value;
                RaisePropertyChanged(nameof(EmailText));
            }
        }

        public User NewUser
        {
            get => _NewUser;
            set
            {
                if (Equals(_NewUser, value)) return;
                _NewUser = value;
                RaisePropertyChanged(nameof(NewUser));
            }
        }
        /// <summary>
        /// Set in ApplyQueryAttributes: 26 when a phone number is shown, 18 when an email address
        /// is shown.
        /// </summary>
        public int MobileEmailFont
        {
            get => _MobileEmailFont;
            set
            {
                if (_MobileEmailFont == value) return;
                _MobileEmailFont = value;
                RaisePropertyChanged(nameof(MobileEmailFont));
            }
        }
        public string Email
        {
            get => _Email;
            set
            {
                if (_Email == value) return;
                _Email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }
        public string FirstName
        {
            get => _FirstName;
            set
            {
                if (_FirstName == value) return;
                _FirstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }
        public string LastName
        {
            get => _LastName;
            set
            {
                if (_LastName == value) return;
                _LastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }

        /// <summary>
        /// Switches the whole screen between email and SMS mode. It selects the wording in
        /// OnPageLoad, the send call in ResendOtp, the verify call in VerifyOtp and the formatting
        /// in ApplyQueryAttributes. It is assigned only when the route carries the key, so
        /// otherwise it keeps its earlier value.
        /// </summary>
        public bool EmailVerificationFlag
        {
            get => _EmailVerificationFlag;
            set
            {
                if (_EmailVerificationFlag == value) return;
                _EmailVerificationFlag = value;
                RaisePropertyChanged(nameof(EmailVerificationFlag));
            }
        }
        public bool OtpEmailVerificationFlag
        {
            get => _OtpEmailVerificationFlag;
            set
            {
                if (_OtpEmailVerificationFlag == value) return;
                _OtpEmailVerificationFlag = value;
                RaisePropertyChanged(nameof(OtpEmailVerificationFlag));
            }
        }

        /// <summary>
        /// Digits only, stripped from MobileNumberFullFormat in ApplyQueryAttributes. This form is
        /// sent to the OTP service, while the full format is what gets cached as the user's phone
        /// after a successful verification.
        /// </summary>
        public string MobileNumber
        {
            get => _MobileNumber;
            set
            {
                if (_MobileNumber == value) return;
                _MobileNumber = value;
                RaisePropertyChanged(nameof(MobileNumber));
            }
        }
        /// <summary>
        /// Display text: a dash-separated phone number in SMS mode, or the email address, which
        /// OnPageLoad stores here in email mode.
        /// </summary>
        public string MobileNumberFormat
        {
            get => _MobileNumberFormat;
            set
            {
                if (_MobileNumberFormat == value) return;
                _MobileNumberFormat = value;
                RaisePropertyChanged(nameof(MobileNumberFormat));
            }
        }
        public string MobileNumberFullFormat
        {
            get => _MobileNumberFullFormat;
            set
            {
                if (_MobileNumberFullFormat == value) return;
                _MobileNumberFullFormat = value;
                RaisePropertyChanged(nameof(MobileNumberFullFormat));
            }
        }

        public string ParentContentView
        {
            get => _ParentContentView;
            set
            {
                if (_ParentContentView == value) return;
                _ParentContentView = value;
                RaisePropertyChanged(nameof(ParentContentView));
            }
        }

        public string HeaderTitle
        {
            get => _HeaderTitle;
            set
            {
                if (_HeaderTitle == value) return;
                _HeaderTitle = value;
                RaisePropertyChanged(nameof(HeaderTitle));
            }
        }

        public string Otp
        {
            get => _Otp;
            set
            {
                if (_Otp == value) return;
                _Otp = value;
                RaisePropertyChanged(nameof(Otp));
            }
        }

        public bool IsAuthPage
        {
            get => _IsAuthPage;
            set
            {
                if (_IsAuthPage == value) return;
                _IsAuthPage = value;
                RaisePropertyChanged(nameof(IsAuthPage));
            }
        }

        public bool EditPhoneNoLink
        {
            get => _EditPhoneNoLink;
            set
            {
                if (_EditPhoneNoLink == value) return;
                _EditPhoneNoLink = value;
                RaisePropertyChanged(nameof(EditPhoneNoLink));
            }
        }

        /// <summary>
        /// Turned on only by OtpEntry when the code has six characters; VerifyOtp and ResendOtp
        /// turn it off before calling the service.
        /// </summary>
        public bool IsBtnVerifyEnabled
        {
            get => _IsBtnVerifyEnabled;
            set
            {
                if (_IsBtnVerifyEnabled == value) return;
                _IsBtnVerifyEnabled = value;
                RaisePropertyChanged(nameof(IsBtnVerifyEnabled));
            }
        }

        public bool IsUserDataFound
        {
            get => _IsUserDataFound;
            set
            {
                if (_IsUserDataFound == value) return;
                _IsUserDataFound = value;
                RaisePropertyChanged(nameof(IsUserDataFound));
            }
        }

        /// <summary>
        /// Filled only in the auth-page branch of OnPageLoad where a profile was found; OnPageLoad
        /// resets it to empty before choosing a branch.
        /// </summary>
        public string MobileLast4Digit
        {
            get => _MobileLast4Digit;
            set
            {
                if (_MobileLast4Digit == value) return;
                _MobileLast4Digit = value;
                RaisePropertyChanged(nameof(MobileLast4Digit));
            }
        }

        public string DescriptionLabel
        {
            get => _DescriptionLabel;
            set
            {
                if (_DescriptionLabel == value) return;
                _DescriptionLabel = value;
                RaisePropertyChanged(nameof(DescriptionLabel));
            }
        }

        /// <summary>
        /// Name of the page that opened this screen. GoBackAsync and the phone branch of VerifyOtp
        /// compare it with fixed page names to choose where to go next.
        /// </summary>
        public string NavigatedFrom
        {
            get => _NavigatedFrom;
            set
            {
                if (_NavigatedFrom == value) return;
                _NavigatedFrom = value;
                RaisePropertyChanged(nameof(NavigatedFrom));
            }
        }

        /// <summary>
        /// UserId and UserCode come from the route. They are copied into the cached user only after
        /// a successful phone verification started from the welcome or login page.
        /// </summary>
        public string UserId
        {
            get => _UserId;
            set
            {
                if (_UserId == value) return;
                _UserId = value;
                RaisePropertyChanged(nameof(UserId));
            }
        }

        public string UserCode
        {
            get => _UserCode;
            set
            {
                if (_UserCode == value) return;
                _UserCode = value;
                RaisePropertyChanged(nameof(UserCode));
            }
        }

        public bool PowerSnapLogoVisible
        {
            get => _PowerSnapLogoVisible;
            set
            {
                if (_PowerSnapLogoVisible == value) return;
                _PowerSnapLogoVisible = value;
                RaisePropertyChanged(nameof(PowerSnapLogoVisible));
            }
        }

        public CustomDelegateTimerCommand VerifyOtpCommand
        {
            get => _VerifyOtpCommand;
            set
            {
                if (Equals(_VerifyOtpCommand, value)) return;
                _VerifyOtpCommand = value;
                RaisePropertyChanged(nameof(VerifyOtpCommand));
            }
        }

        public CustomDelegateTimerCommand ResendOtpCommand
        {
            get => _ResendOtpCommand;
            set
            {
                if (Equals(_ResendOtpCommand, value)) return;
                _ResendOtpCommand = value;
                RaisePropertyChanged(nameof(ResendOtpCommand));
            }
        }

        public CustomDelegateTimerCommand GoToPreviousPageCommand
        {
            get => _GoToPreviousPageCommand;
            set
            {
                if (Equals(_GoToPreviousPageCommand, value)) return;
                _GoToPreviousPageCommand = value;
                RaisePropertyChanged(nameof(GoToPreviousPageCommand));
            }
        }

        public CustomDelegateTimerCommand OtpEntryCommand
        {
            get => _OtpEntryCommand;
            set
            {
                if (Equals(_OtpEntryCommand, value)) return;
                _OtpEntryCommand = value;
                RaisePropertyChanged(nameof(OtpEntryCommand));
            }
        }

        public CustomDelegateTimerCommand SendOtpCommand
        {
            get => _SendOtpCommand;
            set
            {
                if (Equals(_SendOtpCommand, value)) return;
                _SendOtpCommand = value;
                RaisePropertyChanged(nameof(SendOtpCommand));
            }
        }

        /// <summary>
        /// Called when the page appears and reads the values set by ApplyQueryAttributes, so those
        /// must be in place first. In SMS mode it sends a code right away; in email mode it sends
        /// nothing and only sets the wording.
        /// </summary>
        public async void OnPageLoad()
        {
            AppLogger.SetScreenAndClassName("Verify OTP Screen", "VerifyOtpPageViewModel");
            PowerSnapLogoVisible = false;
            // Cleared first so a suffix from an earlier visit does not remain when another branch
            // is taken.
            MobileLast4Digit = string.Empty;

            if (!this.EmailVerificationFlag)
            {
                if (!IsAuthPage)
                {
                    DescriptionLabel = "To protect the privacy of your information, let's verify the phone number of your mobile device your Title/Closing agent uses to contact you.";
                    EmailText = " digit one time password we sent you via SMS";

                }
                else if (IsAuthPage && IsUserDataFound)
                {
                    PowerSnapLogoVisible = true;
                    DescriptionLabel = "We found a profile with mobile number ending in XXX-XXX-";
                    string numberWithCountryCode = MobileNumber;
                    // MobileNumber holds digits only, so skipping the first six leaves the tail:
                    // "5551234567" becomes "4567", which is shown after the masked prefix in
                    // DescriptionLabel. A value with fewer than six digits makes Substring throw.
                    MobileLast4Digit = numberWithCountryCode.Substring(6, numberWithCountryCode.Length - 6);
                    EmailText = " digit one time password we sent you via SMS";
                }
                else
                {
                    DescriptionLabel = "To protect the privacy of your information, let's verify your mobile number.";
                    PowerSnapLogoVisible = true;
                    EmailText = " digit one time password we sent you via SMS";
                }

                // Every SMS branch ends here, so a code goes out on each load in phone mode.
                await SendOtp();
            }
            else
            {
                DescriptionLabel = "To protect the privacy of your information, let's verify your Email-Id";
                // Reuses the phone display property to show the address being verified.
                MobileNumberFormat = Email;
                PowerSnapLogoVisible = true;
                EmailText = " digit one time password we sent you via Email";
            }
        }
        #region [CTor]
        /// <summary>
        /// Each command wraps one private method below. Both delegates handed to every command
        /// simply return true, so no condition in this class holds a command back.
        /// </summary>
        public VerifyOtpPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings)
            : base(services, appSettings)
        {
            this.VerifyOtpCommand = new CustomDelegateTimerCommand(VerifyOtp, () => { return true; }, () => { return true; }, null);
            this.ResendOtpCommand = new CustomDelegateTimerCommand(ResendOtp, () => { return true; }, () => { return true; } , null);
            
            GoToPreviousPageCommand = new CustomDelegateTimerCommand(GoBackAsync, () => { return true;}, () => { return true; }, null);
            this.OtpEntryCommand = new CustomDelegateTimerCommand(OtpEntry, () => { return true; }, () => { return true; }, null);
            this.SendOtpCommand = new CustomDelegateTimerCommand(SendOtp, () => { return true; }, () => { return true; }, null);
        }
        #endregion
        /// <summary>
        /// Chooses the back target from NavigatedFrom. Every branch runs its navigation on the main
        /// thread.
        /// </summary>
        private async Task GoBackAsync()
        {
            if (NavigatedFrom == "LoginPage")
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // Returns to the welcome page with its number field prefilled from the cached
                    // user's phone.
                    await AppNavigationService.GoToAsync<WelcomeLaunchPageViewModel>("WelcomeLaunchPage",
                    (vm) =>
                    {
                        vm.MobileNumber = _services.AppCache.State.UserInfo.Phone;
                    }, true);
                });
            }
            else if (NavigatedFrom == "WelcomeLaunchPage")
            {
                // With four or more pages on the stack it goes to the welcome page directly; with
                // fewer it pops one page.
                if (AppNavigationService.Navigation.NavigationStack.Count >= 4)
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.GoToAsync<WelcomeLaunchPageViewModel>("WelcomeLaunchPage",
                        (vm) =>
                        {
                            vm.MobileNumber = _services.AppCache.State.UserInfo.Phone;
                        }, true);
                    });
                }
                else
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.GoBackAsync(true);
                    });
                }
            }
            else if (NavigatedFrom == "LoginConfirmationPage")
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    // From the login confirmation page the stack is popped to its root instead of
                    // one page.
                    await AppNavigationService.GoToRootAsync(true);
                });
            }
            else
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoBackAsync(true);
                });
            }
        }

        /// <summary>
        /// Clears the typed code, disables Verify and hides any error, then asks for a new code
        /// through the channel chosen by EmailVerificationFlag. The spinner is shown before and
        /// hidden after whichever send runs.
        /// </summary>
        private async Task ResendOtp()
        {
            AppSpinner.ShowLoading(false);
            Otp = string.Empty;
            IsBtnVerifyEnabled = false;
            ClearErrors();
            if(EmailVerificationFlag)
            {
                await SendEmailOtp(NewUser);
            }
            else
            {
                await SendOtp();
            }
            AppSpinner.HideLoading();
        }

        /// <summary>
        /// Sends the typed code to the service. On success it updates the cached user and
        /// navigates; any failure shows a message under the entry. An exception is logged and shown
        /// as the generic invalid-code message, and the finally block hides the spinner on every
        /// path, including the early return.
        /// </summary>
        private async Task VerifyOtp()
        {
            try
            {
                AppSpinner.ShowLoading(false);
                IsValidateErrorMessageVisible = false;
                IsBtnVerifyEnabled = false;
                if (EmailVerificationFlag)
                {
                    var EmailResponse = await _services.OtpService.VerifyEmailOtp(App.DeviceType, App.DeviceDensity, this.NewUser, this.Otp);
                    // Item2 carries a service error and Item1 the result. The error is checked
                    // first, so a response carrying both is handled as a failure.
                    if (EmailResponse.Data.Item2 != null)
                    {
                        // The description is shown only when both the code and the description are
                        // present, but the event is tracked either way.
                        if (!string.IsNullOrEmpty(EmailResponse.Data.Item2.ErrorCode) && !string.IsNullOrEmpty(EmailResponse.Data.Item2.ErrorDescription))
                        {
                            ShowError(EmailResponse.Data.Item2.ErrorDescription);
                        }
                        TrackEventDetails("verify_button", EmailResponse.Data.Item2.ErrorDescription, "user_id", _services.AppCache.State.UserInfo?.UserId);
                    }
                    else if (EmailResponse.Data.Item1 == null)
                    {
                        ShowError(EmailResponse.ErrorMessage);
                        TrackEventDetails(null, EmailResponse.ErrorMessage, null, null);
                    }
                    else
                    {
                        EmailVerifyOtp = EmailResponse.Data.Item1.Status;
                    }

                    // Neither error branch touches EmailVerifyOtp, so after an error it still
                    // holds its earlier value. Unless that value is "true", the generic
                    // invalid-code message below replaces the one just shown.
                    if (EmailVerifyOtp == "true")
                    {
                        _services.AppCache.State.UserInfo.Email = this.Email;
                        var user = _services.AppCache.State.UserInfo;
                        // The timestamp is set only on the first validation: if EmailValidated was
                        // already true it becomes null, otherwise the current time in
                        // invariant-culture text. The flag is written after this read; setting it
                        // first would always give null.
                        user.EmailValidatedDateTime = (user.EmailValidated) ? null : DateTime.Now.ToString(CultureInfo.InvariantCulture);
                        user.EmailValidated = true;
                        AppStorageHelper.SaveEmailValidatedInfo(_services, user.EmailValidatedDateTime, user.EmailValidated);
                        var navigationParameter = new Dictionary<string, object>
                        {
                            ["EmailVerificationFlag"] = false
                        };
                        var confirm = await AppPopupInputService.ShowMessageOkAlertPopup("Success", "Email Validated successfully", "OK", null, true);
                        // Navigation to the profile route happens only if the popup result equals
                        // "OK".
                        if (confirm.Equals("OK"))
                        {
                            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                            {
                                // The target string is "///profilepage", and EmailVerificationFlag
                                // false is passed along.
                                await AppNavigationService.NavigateToAsync("///" + "ProfilePage".ToLower(), navigationParameter, true);
                            });
                        }
                    }
                    else
                    {
                        ShowError("Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
                    }
                }
                else
                {
                    // UserCode, UserId and CompanyCode come from the cached user, not from the
                    // route values. A null UserInfo here throws and is handled by the catch.
                    var response = await _services.OtpService.VerifyOtp(MobileNumber, Otp, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.CompanyCode);
                    // The entry is cleared whatever the result, so a retry needs the code typed
                    // again. Verify stays disabled from the start of this method until OtpEntry
                    // runs again.
                    Otp = string.Empty;
                    if (response.Data.Item1 != null)
                    {
                        // Status is run through Convert.ToBoolean; a value it cannot convert
                        // throws and ends in the catch with the generic message.
                        if (Convert.ToBoolean(response.Data.Item1.Status))
                        {
                            // On the auth page the phone-authenticated status is saved whichever
                            // page came before.
                            if (IsAuthPage)
                            {
                                AppStorageHelper.SavePhoneAuthenticatedStatus(_services, true);
                            }
                            if (NavigatedFrom == "WelcomeLaunchPage" || NavigatedFrom == "LoginPage")
                            {
                                // Only in this branch do the route's user id, user code and
                                // full-format phone replace the cached user's values.
                                _services.AppCache.State.UserInfo.UserId = UserId;
                                _services.AppCache.State.UserInfo.UserCode = UserCode;
                                _services.AppCache.State.UserInfo.Phone = MobileNumberFullFormat;
                                var navigationParameter = new Dictionary<string, object>
                                {
                                    ["IsCommissionVisible"] = false,
                                    ["NavigatedFrom"] = NavigatedFrom,
                                };
                                // When App.MultipleDeviceCase is set and a push token is stored
                                // for the current platform, that token is emptied before
                                // NotificationPermission runs. Other platforms, or an empty token,
                                // skip this step.
                                if (App.MultipleDeviceCase)
                                {
                                    if (DeviceInfo.Platform == DevicePlatform.Android && !string.IsNullOrEmpty(_services.AppCache.State.AndroidNotificationRegId))
                                    {
                                        _services.AppCache.State.AndroidNotificationRegId = string.Empty;
                                        NotificationPermission();
                                    }
                                    else if (DeviceInfo.Platform == DevicePlatform.iOS && !string.IsNullOrEmpty(_services.AppCache.State.IosDeviceToken))
                                    {
                                        _services.AppCache.State.IosDeviceToken = string.Empty;
                                        NotificationPermission();
                                    }
                                }
                                // The message sent here is this view model; the ProfilePage branch
                                // sends the string "True" on the same token instead.
                                WeakReferenceMessenger.Default.Send(this, "DisablePhoneEntry");
                                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                                {
                                    await AppNavigationService.NavigateToAsync("///" + "ProfilePage".ToLower(), navigationParameter, true);
                                });
                                // The authentication date is saved after the navigation call
                                // returns.
                                AppStorageHelper.SaveAuthenticationDate(_services, DateTime.Now);
                            }
                            else if (NavigatedFrom == "LoginConfirmationPage")
                            {
                                // From login confirmation, SetUserInfoInDb takes over with the
                                // tracking name "verify_button"; no navigation happens in this
                                // method.
                                await SetUserInfoInDb("verify_button");
                                AppStorageHelper.SaveAuthenticationDate(_services, DateTime.Now);
                            }
                            else if (NavigatedFrom == "ProfilePage")
                            {
                                    // From the profile page, the cached PhoneValidated is set to
                                    // false and saved, and the two App flags are raised, all
                                    // before navigating.
                                    _services.AppCache.State.UserInfo.PhoneValidated = false;
                                    await _services.AppCache.Save();
                                    App.IsVerifyFromProfileScreen = true;
                                    App.SetAuthenticatedDate = true;
                                // NavigatedFrom is passed on as "ProfileScreenVerifyOtp" rather
                                // than the incoming page name.
                                var navigationParameter = new Dictionary<string, object>
                                {
                                    ["NavigatedFrom"] = "ProfileScreenVerifyOtp",
                                    ["EmailVerificationFlag"] = false,
                                };
                                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                                {
                                    await AppNavigationService.NavigateToAsync("///" + "ProfilePage".ToLower(), navigationParameter, true);
                                });
                                WeakReferenceMessenger.Default.Send(true.ToString(), "DisablePhoneEntry");
                            }
                        }
                        else
                        {
                            // A false status means the code was rejected. The same generic text is
                            // used as in the email path and in the catch.
                            ShowError("Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
                        }
                    }
                    else
                    {
                        // With no result object, a service error in Item2 is shown and tracked and
                        // the method returns. The response's ErrorMessage is shown only when both
                        // Item1 and Item2 are missing.
                        if (response.Data.Item2 != null)
                        {
                            if (!string.IsNullOrEmpty(response.Data.Item2.ErrorCode) && !string.IsNullOrEmpty(response.Data.Item2.ErrorDescription))
                            {
                                ShowError(response.Data.Item2.ErrorDescription);
                            }
                            TrackEventDetails("verify_button", response.Data.Item2.ErrorDescription, "user_id", _services.AppCache.State.UserInfo.UserId);
                            return;
                        }
                        ShowError(response.ErrorMessage);
                        TrackEventDetails("verify_button", response.ErrorMessage, null, null);
                    }
                }
            }
            catch (Exception e)
            {
                Otp = string.Empty;
                ShowError("Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
                AppLogger.LogException(e);
            }
            finally
            {
                AppSpinner.HideLoading();
            }
        }

        /// <summary>
        /// Requests an SMS code for the digit-only MobileNumber. Cached user fields are read
        /// null-safely, so a missing cached user passes nulls instead of throwing. There is no
        /// finally block, so each path hides the spinner itself.
        /// </summary>
        private async Task SendOtp()
        {
            try
            {
                AppSpinner.ShowLoading(false);
                var result = await _services.OtpService.SendOtp(MobileNumber, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo?.UserCode, _services.AppCache.State.UserInfo?.UserId, _services.AppCache.State.UserInfo?.CompanyCode);
                // This event is tracked before the result is checked, so it is recorded for failed
                // sends as well.
                TrackEventDetails(this.NavigatedFrom, "OTP has been sent", "user_id", _services.AppCache.State.UserInfo?.UserId);
                // A successful response shows nothing. Errors follow the same Item2-then-Item1
                // order as in VerifyOtp.
                if (result.Data.Item2 != null)
                {
                    if (!string.IsNullOrEmpty(result.Data.Item2.ErrorCode) && !string.IsNullOrEmpty(result.Data.Item2.ErrorDescription))
                    {
                        ShowError(result.Data.Item2.ErrorDescription);
                    }
                    TrackEventDetails(this.NavigatedFrom, result.Data.Item2.ErrorDescription, "user_id", _services.AppCache.State.UserInfo?.UserId);
                }
                else if (result.Data.Item1 == null)
                {
                    ShowError(result.ErrorMessage);
                    TrackEventDetails(this.NavigatedFrom, result.ErrorMessage, null, null);
                }
                AppSpinner.HideLoading();
            }
            catch (Exception e)
            {
                Otp = string.Empty;
                // Any exception, including one raised inside the service call, shows a message
                // that points the user at the phone number.
                ShowError("Problem in sending one time password. Please confirm your mobile phone number and try again.");
                AppSpinner.HideLoading();
                AppLogger.LogException(e);
            }
        }

        /// <summary>
        /// Runs when the code entry changes. Any text hides the previous error, and Verify is
        /// enabled only at exactly six characters: "12345" and "1234567" leave it off, "123456"
        /// turns it on. Characters are not checked for digits.
        /// </summary>
        private Task OtpEntry()
        {
            if (!string.IsNullOrEmpty(Otp))
            {
                ClearErrors();
            }
            if (!string.IsNullOrEmpty(Otp) && Otp.Length == 6)
            {
                IsBtnVerifyEnabled = true;
            }
            else
            {
                IsBtnVerifyEnabled = false;
            }
            // Returns a completed task because nothing here is asynchronous, yet the method is
            // wrapped in the same command type as the async ones.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Backing state for the error label that ShowError and ClearErrors drive.
        /// </summary>
        private bool _isValidateErrorMessageVisible;
        private string _validateErrorMessage;

        public bool IsValidateErrorMessageVisible
        {
            get => _isValidateErrorMessageVisible;
            set
            {
                if (_isValidateErrorMessageVisible == value)
                    return;
                _isValidateErrorMessageVisible = value;
                RaisePropertyChanged(nameof(IsValidateErrorMessageVisible));
            }
        }

        public string ValidateErrorMessage
        {
            get => _validateErrorMessage;
            set
            {
                if (string.Equals(_validateErrorMessage, value, StringComparison.Ordinal))
                    return;
                _validateErrorMessage = value;
                RaisePropertyChanged(nameof(ValidateErrorMessage));
            }
        }

        /// <summary>
        /// Shows the message under the code entry; ClearErrors hides it.
        /// </summary>
        private void ShowError(string message)
        {
            // The spinner is hidden first, so callers that report an error need no separate
            // HideLoading.
            AppSpinner.HideLoading();
            ValidateErrorMessage = message;
            // A null or empty message hides the label instead of showing a blank one.
            IsValidateErrorMessageVisible = !string.IsNullOrEmpty(message);
        }

        private void ClearErrors()
        {
            IsValidateErrorMessageVisible = false;
            ValidateErrorMessage = string.Empty;
        }

        /// <summary>
        /// Copies navigation parameters into the view model. IsAuthPage, MobileNumber,
        /// ParentContentView, HeaderTitle, IsUserDataFound, NavigatedFrom, UserId and UserCode are
        /// read with the indexer and cast directly, so each must be present with the right type or
        /// the call throws. EmailVerificationFlag, NewUser and EditPhoneNoLink are optional. A null
        /// or empty dictionary changes nothing.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.Count > 0)
            {
                IsAuthPage = (bool)query["IsAuthPage"];
                if (query.ContainsKey("EmailVerificationFlag"))
                {
                    EmailVerificationFlag = (bool)query["EmailVerificationFlag"];
                }
                if (query.ContainsKey("NewUser"))
                {
                    NewUser = (User)query["NewUser"];
                    Email = NewUser.Email;
                    FirstName = ((MemberBase)NewUser).FirstName;
                    LastName = ((MemberBase)NewUser).LastName;
                }
                MobileNumberFullFormat = (string)query["MobileNumber"];
                // Keeps digits only, with a 100 ms regex timeout: "(555) 123-4567" becomes
                // "5551234567".
                MobileNumber = Regex.Replace(MobileNumberFullFormat, @"[^0-9]+", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));

                if (!EmailVerificationFlag)
                {
                    if (IsAuthPage)
                    {
                        // On the auth page the edit link is shown by default, but an
                        // EditPhoneNoLink value in the route overrides it.
                        EditPhoneNoLink = true;
                    }
                    if (query.ContainsKey("EditPhoneNoLink"))
                    {
                        EditPhoneNoLink = (bool)query["EditPhoneNoLink"];
                    }
                    MobileEmailFont = 26;
                    // Removes brackets and turns spaces into dashes: "(555) 123-4567" becomes
                    // "555-123-4567".
                    MobileNumberFormat = MobileNumberFullFormat.Replace("(", string.Empty).Replace(")", string.Empty).Replace(" ", "-");
                }
                else
                {
                    // Email mode never shows the phone edit link.
                    EditPhoneNoLink = false;
                    MobileEmailFont = 18;
                }

                // The code and the error label are reset so each arrival starts with an empty
                // entry.
                this.Otp = null;
                this.IsValidateErrorMessageVisible = false;
                this.IsAuthPage = (bool)query["IsAuthPage"];
                this.ParentContentView = (string)query["ParentContentView"];
                this.HeaderTitle = (string)query["HeaderTitle"];
                this.IsUserDataFound = (bool)query["IsUserDataFound"];
                this.NavigatedFrom = (string)query["NavigatedFrom"];
                this.UserId = (string)query["UserId"];
                this.UserCode = (string)query["UserCode"];
                // Emptying the dictionary means a later call with the same dictionary fails the
                // Count check and leaves these values alone.
                query.Clear();
            }
        }
    }
}
