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
    [InlineData(false, 0, "token", AuthState.OtpRequired)]        // the phone was never verified on this device
    [InlineData(true, 120, "token", AuthState.OtpRequired)]       // the verification is older than the company allows
    [InlineData(true, 0, "expired-jwt", AuthState.LoginRequired)] // the sign-in token has expired
    [InlineData(true, 0, "token", AuthState.Valid)]
    public void GetAuthState_asks_for_a_code_then_a_sign_in(bool phoneVerified, int verifiedMinutesAgo, string token, AuthState expected)
    {
        var cache = new AppCacheService();
        cache.State.IsPhoneNumberAuthorized = phoneVerified;
        cache.State.UserAuthenticatedDate = DateTime.Now.AddMinutes(-verifiedMinutesAgo);
        cache.State.IsEmailAuthenticated = true;
        cache.State.AuthInfo = new AuthInfo { AccessToken = token == "expired-jwt" ? Jwt(DateTime.UtcNow.AddMinutes(-5)) : token };
        PowerSnap.App.UserAuthenticatedExpiryInMinutes = 60;
        var services = new PowerSnapApiServices(null, null, cache, null, null, null, null, null, null, null, null, null, null);

        Assert.Equal(expected, new AuthManager(services).GetAuthState());
    }
}
