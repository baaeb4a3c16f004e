namespace Renvetor.ELLETEC.RestClient.Models
{
    /// <summary>
    /// Token sent with a call as <c>Authorization: {TokenType} {AccessToken}</c>.
    /// </summary>
    public class AuthToken
    {
        public string TokenType { get; set; }

        public string AccessToken { get; set; }
    }
}
