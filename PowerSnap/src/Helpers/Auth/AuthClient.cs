/*
 * Signs a user in through OpenID Connect against a tenant-specific authorization server and shows
 * the sign-in page through WebBrowserAuthenticator. LoginAsync builds a new client on each call,
 * keeps it in the shared field and returns the login result, or logs any exception and returns
 * null.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IBrowser = IdentityModel.OidcClient.Browser.IBrowser;
using Renvetor.ELLETEC.Core.Interface;
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace PowerSnap.Helpers.Auth;

public class AuthClient
{
    private OidcClient? _oidcClient;

    /// <summary>
    /// Reads and writes the options of the client in _oidcClient, so it works only after LoginAsync
    /// has created that client.
    /// </summary>
    public IBrowser Browser
    {
        get => _oidcClient.Options.Browser;
        set => _oidcClient.Options.Browser = value;
    }

    public static ILogger AppLogger => ServiceHelper.GetService<ILogger>();

    public async Task<LoginResult?> LoginAsync(string email, TenantTypeResponse tenantTypeResponse)
    {
        try
        {
            // Built from the tenant's authority and client id; discovery refresh is off because
            // the endpoints are set by hand below.
            _oidcClient = new OidcClient(new OidcClientOptions
            {
                Authority = tenantTypeResponse.TenantTypeInfo.OrgUri ?? "",
                ClientId = tenantTypeResponse.TenantTypeInfo.ClientId,
                Scope = "openid profile offline_access email",
                RedirectUri = "renvetor.elletec.calculator.mobile:/callback",
                Browser = new WebBrowserAuthenticator(),
                RefreshDiscoveryDocumentForLogin = false
            });

            var loginRequest = new LoginRequest();
#pragma warning disable CS8604 // Possible null reference argument.
            // login_hint fills in the email on the sign-in page, and prompt=login asks the server
            // to show the credential form again.
            loginRequest.FrontChannelExtraParameters.Add("login_hint", email, ParameterReplaceBehavior.All);
            loginRequest.FrontChannelExtraParameters.Add("prompt", "login", ParameterReplaceBehavior.All);
#pragma warning restore CS8604 // Possible null reference argument.

            // Endpoints follow {OrgUri}/oauth2/{AuthorizationServerId}/v1/..., so a server id
            // "abc" gives .../oauth2/abc/v1/token.
            var issuerName = $"{tenantTypeResponse.TenantTypeInfo.OrgUri}/oauth2/{tenantTypeResponse.TenantTypeInfo.AuthorizationServerId}";
            _oidcClient.Options.ProviderInformation = new ProviderInformation()
            {
                IssuerName = issuerName,
                AuthorizeEndpoint = $"{issuerName}/v1/authorize",
                TokenEndpoint = $"{issuerName}/v1/token",
                EndSessionEndpoint = $"{issuerName}/v1/logout",
                UserInfoEndpoint = $"{issuerName}/v1/userinfo",
            };

            var result = await _oidcClient.LoginAsync(loginRequest);
            return result;
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
            return default;
        }
    }
}
