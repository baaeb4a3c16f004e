using Renvetor.ELLETEC.RestClient.Interfaces;

namespace Renvetor.ELLETEC.RestClient.Providers
{
    /// <summary>
    /// Base of the app's URL rewrite providers: keeps the API configuration and leaves URLs as they are.
    /// </summary>
    public class UrlRewriteProviderBase : IUrlRewriteProvider
    {
        protected UrlRewriteProviderBase(IApiConfiguration apiConfiguration)
        {
            ApiConfiguration = apiConfiguration;
        }

        protected IApiConfiguration ApiConfiguration { get; }

        public virtual string RewriteUrl(string url)
        {
            return url;
        }
    }
}
