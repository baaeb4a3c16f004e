/*
 * Reads an identity token as a JWT without validating its signature, and reports true only when
 * one of its "amr" claims has the value "sms"; a parse failure gives false.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;

namespace Renvetor.ElneLia.Mobile.Helpers
{
    public class LoginHelper : ILoginHelper
    {
        private readonly JwtSecurityTokenHandler _jwtSecurityTokenHandler;
        public LoginHelper()
        {
            _jwtSecurityTokenHandler = new JwtSecurityTokenHandler();
        }
        public bool IsSmsFactor(string idToken)
        {
            try
            {
                var jwtToken = _jwtSecurityTokenHandler.ReadJwtToken(idToken);
                // An amr array such as ["pwd","sms"] becomes two separate claims, so one matching
                // value is enough.
                var amrClaims = jwtToken.Claims.Where(claim => claim.Type == "amr");
                if ((amrClaims.Count() > 0) && amrClaims.Any(x => x.Value == "sms"))
                    return true;
                else
                    return false;
            }
            catch
            {
                // A null, malformed or non-JWT token makes ReadJwtToken throw, and this returns
                // false instead.
                return false;
            }
        }
    }
}
