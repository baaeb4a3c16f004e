/*
 * Implements IRestConfiguration as a settable holder for the URL rewrite provider and the API
 * configuration; TimeOut has no setter or initializer, so it reads as 0.
 */
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Providers;

namespace Renvetor.ElneLia.Mobile.Core.Models
{
    public class RestConfiguration : IRestConfiguration
    {
        public IUrlRewriteProvider UrlRewriteProvider { get; set; }
        public IApiConfiguration ApiConfiguration { get; set; }
        public double TimeOut { get; }
    }
}
