using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Renvetor.ElneLia.Mobile.Helpers;

namespace PowerSnap.Tests;

public class LoginHelperTests
{
    private static string Token(params string[] amr)
    {
        var claims = amr.Select(value => new Claim("amr", value));
        return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken("issuer", "app", claims));
    }

    [Fact]
    public void IsSmsFactor_is_true_only_when_an_amr_claim_says_sms()
    {
        var helper = new LoginHelper();

        Assert.True(helper.IsSmsFactor(Token("pwd", "sms")));
        Assert.False(helper.IsSmsFactor(Token("pwd")));
        Assert.False(helper.IsSmsFactor(Token()));
        Assert.False(helper.IsSmsFactor("not a token"));
    }
}
