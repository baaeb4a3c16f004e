using PowerSnap.Helpers.Auth;
using PowerSnap.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.Platforms
{
    /// <summary>
    /// Class LoginProvider.
    /// </summary>
    public class LoginProvider : ILoginProvider
    {
        private readonly AuthClient _authClient;

        public LoginProvider(AuthClient client)
        {
            _authClient = client;
        }

        /// <summary>
        /// Logs in asynchronously.
        /// </summary>
        /// <returns>Task&lt;AuthInfo&gt;.</returns>
        public async Task<AuthInfo> LoginAsync(string email, TenantTypeResponse tenantTypeResponse)
        {
            try
            {
                AuthInfo authInfo = new AuthInfo();
                var loginResult = await _authClient.LoginAsync(email, tenantTypeResponse);
                
                if (loginResult != null)
                {
                    authInfo.IsAuthorized = (bool)loginResult.User?.Identity.IsAuthenticated;
                    authInfo.AccessToken = loginResult.AccessToken;
                    authInfo.IdToken = loginResult.IdentityToken;
                    authInfo.RefreshToken = loginResult.RefreshToken;
                    authInfo.Scope = loginResult.TokenResponse?.Scope;
                }
                return authInfo;                
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to retrieve configuration:" + ex);
                return null;
            }
        }
    }
}
