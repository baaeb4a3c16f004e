/*
 * Property bag with an authorization flag, access, refresh and identity token strings, and a scope
 * string.
 */
namespace Renvetor.ElneLia.Mobile.Models
{
    public class AuthInfo
    {
        public bool IsAuthorized { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }

        public string Scope { get; set; }
        public string IdToken { get; set; }
    }
}
