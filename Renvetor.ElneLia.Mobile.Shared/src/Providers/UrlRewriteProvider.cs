/*
 * Adds no behavior of its own and only passes the API configuration to the shared base provider.
 */
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Providers;

namespace Renvetor.ElneLia.Mobile.Shared.Providers;

public class UrlRewriteProvider : UrlRewriteProviderBase
{
    public UrlRewriteProvider(IApiConfiguration apiConfiguration) : base(apiConfiguration)
    {
    }
}
