using System.IdentityModel.Tokens.Jwt;
using PowerSnap.Services;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.Tests.AppVm;

/// <summary>
/// The rule behind the Files tab, Teams and invites: a one-time code first, then a sign-in, then the files.
/// </summary>
public class AuthManagerTests
{
    private static string Jwt(DateTime expires) =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("issuer", "app", null, expires.AddMinutes(-30), expires));

    [Theory]
    [InlineData(false, 0, "token", true, AuthState.OtpRequired)]      // the phone was never verified on this device
    [InlineData(true, 120, "token", true, AuthState.OtpRequired)]     // the verification is older than the company allows
    [InlineData(true, 0, null, true, AuthState.LoginInitiated)]       // never signed in to the tenant
    [InlineData(true, 0, "token", false, AuthState.Expired)]          // a service said the token expired; the flags were cleared
    [InlineData(true, 0, "expired-jwt", true, AuthState.LoginRequired)]
    [InlineData(true, 0, "token", true, AuthState.Authenticated)]
    public void GetAuthState_asks_for_a_code_then_a_sign_in(bool phoneVerified, int verifiedMinutesAgo, string token, bool signedIn, AuthState expected)
    {
        var cache = new AppCacheService();
        cache.State.IsPhoneNumberAuthorized = phoneVerified;
        cache.State.UserAuthenticatedDate = DateTime.Now.AddMinutes(-verifiedMinutesAgo);
        cache.State.IsEmailAuthenticated = signedIn;
        cache.State.AuthInfo = token == null ? null : new AuthInfo { AccessToken = token == "expired-jwt" ? Jwt(DateTime.UtcNow.AddMinutes(-5)) : token };
        PowerSnap.App.UserAuthenticatedExpiryInMinutes = 60;
        var services = new PowerSnapApiServices(null, null, cache, null, null, null, null, null, null, null, null, null, null);

        Assert.Equal(expected, new AuthManager(services).GetAuthState());
    }
}
