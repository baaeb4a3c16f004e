using System.IdentityModel.Tokens.Jwt;
using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace PowerSnap.Services
{
    /// <summary>
    /// Decides what the user must do before the Files features: verify the phone by a one-time code again, sign in
    /// again, or nothing.
    /// </summary>
    public class AuthManager : IAuthManager
    {
        private readonly IPowerSnapApiServices _services;

        public AuthManager(IPowerSnapApiServices services)
        {
            _services = services;
        }

        /// <summary>
        /// The phone must be verified again by a one-time code when the device's verification is missing or older than
        /// the company allows; the user must sign in again when there is no token, when a service answered that the
        /// token expired (the sign-in flags are then cleared), or when the token's own expiry has passed.
        /// </summary>
        public AuthState GetAuthState()
        {
            var state = _services.AppCache.State;
            if (!state.IsPhoneNumberAuthorized
                || (App.UserAuthenticatedExpiryInMinutes > 0
                    && (DateTime.Now - state.UserAuthenticatedDate).TotalMinutes > App.UserAuthenticatedExpiryInMinutes))
            {
                return AuthState.OtpRequired;
            }

            var accessToken = state.AuthInfo?.AccessToken;
            if (string.IsNullOrEmpty(accessToken) || !state.IsEmailAuthenticated || IsExpired(accessToken))
            {
                return AuthState.LoginRequired;
            }

            return AuthState.Valid;
        }

        /// <summary>A token that is a JWT expires at its "exp" claim; any other token is taken as valid.</summary>
        private static bool IsExpired(string accessToken)
        {
            var handler = new JwtSecurityTokenHandler();
            if (!handler.CanReadToken(accessToken))
                return false;
            var token = handler.ReadJwtToken(accessToken);
            return token.ValidTo != DateTime.MinValue && token.ValidTo <= DateTime.UtcNow;
        }
    }
}
