/*
 * Drives the welcome screen where a user enters a mobile number. Send is enabled once the entry
 * holds at least ten digits. Tapping it validates the number, asks the user service for a device
 * user id and navigates to VerifyOtpPage. Entering the page prefills the number from the cached
 * user info, and sending writes the number back into that cache.
 */
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace PowerSnap.ViewModels;
public class WelcomeLaunchPageViewModel : ViewModelBase
{
    #region properties
    private string mobileNumber;
    public string MobileNumber
    {
        get
        {
            return mobileNumber;
        }
        set
        {
            // Ordinal comparison skips the change notification when the same text is set again.
            if (string.Equals(mobileNumber, value, StringComparison.Ordinal))
                return;

            mobileNumber = value;
            RaisePropertyChanged(nameof(MobileNumber));

        }
    }

    private bool isSendEnabled;
    public bool IsSendEnabled
    {
        get
        {
            return isSendEnabled;
        }
        set
        {
            if (isSendEnabled == value)
            {
                return;
            }

            isSendEnabled = value;
            RaisePropertyChanged(nameof(IsSendEnabled));
        }
    }

    public ICommand MobileNumberEntryCommand { get; }
    public CustomDelegateTimerCommand SendCodeCommand { get; }
    #endregion

    #region constructor
    public WelcomeLaunchPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings)
         : base(services, appSettings)
    {
        MobileNumberEntryCommand = new Command(EnableDisableSendButton, () => { return true; });
        SendCodeCommand = new CustomDelegateTimerCommand(SendCodeTapped, () => true);
    }
    #endregion

    #region private methods
    protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
    {
        // Prefills from the cached user, falling back to an empty string rather than null so the
        // digit check below has a string to strip.
        MobileNumber = _services.AppCache.State.UserInfo?.Phone ?? string.Empty;
        EnableDisableSendButton();
        await base.OnShellNavigatingIn(sender, args);
    }

    private async Task SendCodeTapped()
    {
        string errorMessage = ValidateMobile();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            await AppPopupInputService.ShowMessageOkAlertPopup("Alert", errorMessage, "OK", null, true);
            return;
        }

        var checkMobileResponse = await _services.UserService.GetDeviceUserId(App.DeviceType, App.DeviceDensity,string.Empty, MobileNumber);
        // On an error status the message goes to the error service and the flow stops without
        // touching the cache or navigating.
        if (checkMobileResponse.Status == ServiceStatus.Error)
        {
            AppErrorService.AddError(checkMobileResponse.ErrorMessage, ViewModelError.ErrorAction.Error, ViewModelError.ErrorSeverity.Normal);
            await AppErrorService.ProcessErrors();

            return;
        }
        // Creates the cached user when none exists, so the phone number can be stored for later
        // pages.
        _services.AppCache.State.UserInfo ??= new Renvetor.ElneLia.Mobile.Models.User();
        _services.AppCache.State.UserInfo.Phone = MobileNumber;
        // A returned UserId of "ERR_002" is treated as no user found: IsUserDataFound is false,
        // and UserId and UserCode are passed as empty strings. Otherwise both come from the
        // response.
        var navigationParameter = new Dictionary<string, object>
        {
            { "MobileNumber", MobileNumber},
            { "NavigatedFrom", "WelcomeLaunchPage"},
            {"ParentContentView", "Authorization"},
            { "HeaderTitle", "Authorization"},
            { "IsAuthPage",true},            
            { "IsUserDataFound", checkMobileResponse.Data.UserId != "ERR_002" },
            { "UserId", checkMobileResponse.Data.UserId != "ERR_002" ? checkMobileResponse.Data.UserId : string.Empty },
            { "UserCode", checkMobileResponse.Data.UserId != "ERR_002" ? checkMobileResponse.Data.UserCode : string.Empty }
        };
        // Navigation runs on the main thread, whatever thread the awaited service call resumed on.
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppNavigationService.NavigateToAsync("VerifyOtpPage", navigationParameter, true);
        });
    }
    private void EnableDisableSendButton()
    {
        // Strips every non-digit: "(555) 123-4567" becomes "5551234567", which has ten digits and
        // so enables Send. The 100 ms regex timeout throws rather than hanging.
        string trimmedNumber = Regex.Replace(MobileNumber, "[^0-9]+", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));

        if (trimmedNumber.Length >= 10)
        {
            IsSendEnabled = true;
        }
        else
        {
            IsSendEnabled = false;
        }
    }
    #endregion
    #region Validation Methods
    private string ValidateMobile()
    {
        // Returns a message only when a non-blank trimmed number fails IsValidPhoneNumber; an
        // empty result means the number is accepted.
        if (!string.IsNullOrEmpty(MobileNumber?.Trim()) && !ValidationHelpers.IsValidPhoneNumber(MobileNumber.Trim()))
        {
            return "Enter valid Contact Number";
        }
        return string.Empty;
    }
    #endregion
}
