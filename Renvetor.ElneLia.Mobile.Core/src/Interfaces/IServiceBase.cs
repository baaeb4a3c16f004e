/*
 * Lists the dependencies a service carries: settings, a REST client and the ClientState cache,
 * each settable after construction.
 */
namespace Renvetor.ElneLia.Mobile.Core.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Interfaces;
    using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;

    public interface IServiceBase
    {
        IAppSettings AppSettings { get; set; }
        IRestClient RestClient { get; set; }
        IAppCacheService<ClientState> AppCache { get; set; }
    }
}
