namespace Renvetor.ELLETEC.RestClient.Interfaces
{
    /// <summary>
    /// Settings of a REST client: its URL rewrite provider, its API and its time-out in seconds (0 for the default).
    /// </summary>
    public interface IRestConfiguration
    {
        IUrlRewriteProvider UrlRewriteProvider { get; set; }

        IApiConfiguration ApiConfiguration { get; set; }

        double TimeOut { get; }
    }
}
