namespace Renvetor.ELLETEC.RestClient.Interfaces
{
    /// <summary>
    /// Rewrites the URL of each call before it is sent.
    /// </summary>
    public interface IUrlRewriteProvider
    {
        string RewriteUrl(string url);
    }
}
