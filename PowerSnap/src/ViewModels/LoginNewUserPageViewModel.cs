/*
 * View model for the new-user login screen. Shell navigation hands it an email and a tenant
 * response through query attributes. The login command then passes those values, the auth client
 * and a fixed tag to the base class's LoginNavigation on the main thread. The back command pops
 * the confirmation page once on iOS. On other platforms it pops twice and then opens that page
 * again with a LoginNewUser flag. Login uses whatever ApplyQueryAttributes last stored, so both
 * fields stay null until a non-empty query arrives.
 */
using Microsoft.Maui.Devices;
using PowerSnap.Helpers.Auth;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace PowerSnap.ViewModels;

public class LoginNewUserPageViewModel : ViewModelBase, IQueryAttributable
{
    private string _emailId;
    public string EmailId
    {
        get => _emailId;
        set
        {
            // Ordinal comparison, so a value that differs only in case still counts as a change;
            // an identical value raises no notification.
            if (string.Equals(_emailId, value, StringComparison.Ordinal))
                return;
            _emailId = value;
            RaisePropertyChanged(nameof(EmailId));
        }
    }

    /// <summary>
    /// Injected through the constructor and passed unchanged to LoginNavigation on every login.
    /// </summary>
    private readonly AuthClient _authClient;

    private TenantTypeResponse _tenantTypeResponse;
    public TenantTypeResponse TenantTypeResponse
    {
        get => _tenantTypeResponse;
        set
        {
            if (Equals(_tenantTypeResponse, value))
                return;
            _tenantTypeResponse = value;
            RaisePropertyChanged(nameof(TenantTypeResponse));
        }
    }

    private CustomDelegateCommand _goToPreviousPageCommand;
    private CustomDelegateTimerCommand _loginClickedCommand;


    public CustomDelegateCommand GoToPreviousPageCommand
    {
        get => _goToPreviousPageCommand;
        set
        {
            if (Equals(_goToPreviousPageCommand, value))
                return;
            _goToPreviousPageCommand = value;
            RaisePropertyChanged(nameof(GoToPreviousPageCommand));
        }
    }

    public CustomDelegateTimerCommand LoginClickedCommand
    {
        get => _loginClickedCommand;
        set
        {
            if (Equals(_loginClickedCommand, value))
                return;
            _loginClickedCommand = value;
            RaisePropertyChanged(nameof(LoginClickedCommand));
        }
    }

    public LoginNewUserPageViewModel(IPowerSnapApiServices services,
        AuthClient client,
        IAppSettings appSettings) : base(services, appSettings)
    {
        _authClient = client;
        // The can-execute delegate always returns true, so the command itself never disables the
        // button.
        LoginClickedCommand = new CustomDelegateTimerCommand(LoginButtonClicked, () => true);

        GoToPreviousPageCommand = new CustomDelegateCommand(async () => await GoBackAction(), () => true);
    }

    protected override Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
    {
        AppLogger.SetScreenAndClassName("Login New User Screen",
            "LoginNewUserPageViewModel");
        return base.OnShellNavigatingIn(sender, args);
    }


    private async Task LoginButtonClicked()
    {
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            // Reads EmailId and TenantTypeResponse at click time, so it uses the values from the
            // most recent ApplyQueryAttributes call.
            await LoginNavigation(EmailId, TenantTypeResponse, "new_user_login", _authClient);
        });
    }


    private Task GoBackAction()
    {
        // The navigation is queued on the main thread without being awaited, so the command
        // finishes before any page is popped. Exceptions inside the lambda are only logged.
        ThreadingHelpers.InvokeOnMainThread(async () =>
        {
            try
            {
                switch (DeviceInfo.Platform)
                {
                    // On iOS a single pop is enough, and no page is pushed again.
                    case var value when value == DevicePlatform.iOS:
                        await AppNavigationService.PopAsync("LoginConfirmationPage");
                        break;
                    default:
                        // On other platforms it pops twice and then pushes LoginConfirmationPage
                        // again with LoginNewUser = true.
                        await AppNavigationService.PopAsync("LoginConfirmationPage");
                        await AppNavigationService.PopAsync("LoginConfirmationPage");

                        var navigationParameter = new Dictionary<string, object>
                        {
                            ["LoginNewUser"] = true
                        };

                        await AppNavigationService.NavigateToAsync("LoginConfirmationPage", navigationParameter, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        });
        return Task.CompletedTask;
    }

    #region Navigation

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query != null)
        {
            if (query.Count > 0)
            {
                // Both casts assume the keys exist with these types. A missing key throws
                // KeyNotFoundException and a wrong type throws InvalidCastException. A null or
                // empty query leaves both properties unchanged.
                EmailId = (string)query["EmailId"];
                TenantTypeResponse = (TenantTypeResponse)query["TenantTypeResponse"];
                // Clearing the shared dictionary means a later call with the same instance sees
                // Count 0 and keeps the current values.
                query.Clear();
            }
        }
    }

    #endregion Navigation
}
