namespace Renvetor.ELLETEC.RestClient.Infrastructure
{
    /// <summary>
    /// How a call's parameters travel. The request object always goes as the JSON body; query values
    /// go on the URL.
    /// </summary>
    public enum HttpParamMode
    {
        Body = 0,
        BODY = Body,
        Json = 1,
        JSON = Json,
        Query = 2,
        RawRequest = 3,
        PostQueryString = 4
    }
}
