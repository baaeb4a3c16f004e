namespace Renvetor.ELLETEC.RestClient.Infrastructure
{
    /// <summary>
    /// HTTP method of a call; the upper-case and the capitalised spellings are the same method.
    /// </summary>
    public enum HttpVerb
    {
        GET = 0,
        Get = GET,
        POST = 1,
        Post = POST,
        Delete = 2
    }
}
