/*
 * Adapts the platform WebAuthenticator to the OidcClient browser interface. It opens the start
 * URL, waits for the redirect to the end URL and returns the outcome as a callback URL.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient.Browser;
using IBrowser = IdentityModel.OidcClient.Browser.IBrowser;

namespace PowerSnap.Helpers.Auth;

public class WebBrowserAuthenticator : IBrowser
{
    public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
    {
        try
        {
            var startUrl = new Uri(options.StartUrl);
            var endUrl = new Uri(options.EndUrl);

            var authResult = await WebAuthenticator.Default.AuthenticateAsync(startUrl, endUrl);
            // The returned properties are rebuilt as a query on the end URL, so OidcClient can
            // parse the code and state as if from a real redirect.
            var response = new RequestUrl(options.EndUrl).Create(new Parameters(authResult.Properties));

            return new BrowserResult
            {
                Response = response,
                ResultType = BrowserResultType.Success,
            };
        }
        catch (TaskCanceledException)
        {
            // A cancelled sign-in arrives as TaskCanceledException and becomes UserCancel; any
            // other exception goes on to the caller.
            return new BrowserResult
            {
                ResultType = BrowserResultType.UserCancel,
                ErrorDescription = "Login canceled by the user.",
            };
        }
    }
}
