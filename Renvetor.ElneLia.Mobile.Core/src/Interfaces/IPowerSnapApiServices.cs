/*
 * Bundles the app's domain services behind one object, along with the shared settings and the
 * client-state cache, so a single reference can be passed around.
 * IAppRatingService.SubmitUserResponse and IChatBotService.SaveBotOrder take this object as a
 * parameter.
 */
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;

namespace Renvetor.ElneLia.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface IPowerSnapApiServices
    /// </summary>
    public interface IPowerSnapApiServices
    {
        /// <summary>
        /// Gets the company service.
        /// </summary>
        /// <value>The company service.</value>
        ICompanyService CompanyService { get; }

        ICalculatorService CalculatorService { get; }

        IUserService UserService { get; }

        IFileService FileService { get; }

        ILoginService LoginService { get; }

        IOtpService OtpService { get; }

		/// <summary>
		/// AppSettings and AppCache have setters, unlike the service members, so they can be
		/// assigned after the object is built.
		/// </summary>
		IAppSettings AppSettings { get; set; }
       
        IAppCacheService<ClientState> AppCache { get; set; }

        IChatBotService ChatBotService { get; }

        IAppRatingService AppRatingService { get; }
              ITeamsService TeamsService { get; }
      IQuoteService QuoteService { get; }
    }
}
