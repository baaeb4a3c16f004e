// Phone stand-in host: the browser's part of a web sign-in. It follows the authorize URL by HTTP GET, redirect by
// redirect, until the sign-in server sends it to the app's callback URL, and returns that URL's values.
using System.Net;

namespace PowerSnap.Host
{
    public class PhoneWebAuthenticator : IWebAuthenticator
    {
        public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions)
        {
            return AuthenticateAsync(webAuthenticatorOptions, CancellationToken.None);
        }

        public async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions, CancellationToken cancellationToken)
        {
            var callback = webAuthenticatorOptions.CallbackUrl.ToString();
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
            var url = webAuthenticatorOptions.Url;
            for (var hop = 0; hop < 10; hop++)
            {
                Phone.Print($"browser: GET {url}");
                using var response = await client.GetAsync(url, cancellationToken);
                if (response.Headers.Location == null)
                {
                    Phone.Print($"browser: {(int)response.StatusCode} without a redirect; the sign-in is cancelled");
                    break;
                }
                url = new Uri(url, response.Headers.Location);
                if (url.ToString().StartsWith(callback, StringComparison.OrdinalIgnoreCase))
                {
                    Phone.Print($"browser: back to the app at {url}");
                    return new WebAuthenticatorResult(url);
                }
            }
            throw new TaskCanceledException("The sign-in did not come back to the app.");
        }
    }
}
