/*
 * Abstract base that stores the app settings, the REST client and the ClientState cache for
 * derived services. Its constructor only assigns them, and the public setters let any caller
 * replace them later.
 */
using System.Security;
using System.Text.Json;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace Renvetor.ElneLia.Mobile.Core.Services.Infrastructure
{
    public abstract class ServiceBase : IServiceBase
    {
        public IAppSettings AppSettings { get; set; }
        public IRestClient RestClient { get; set; }
        public IAppCacheService<ClientState> AppCache { get; set; }

        protected ServiceBase(IAppSettings appSettings, IRestClient restClient, IAppCacheService<ClientState> appCache)
        {
            AppSettings = appSettings;
            RestClient = restClient;
            AppCache = appCache;
        }
    }
}
