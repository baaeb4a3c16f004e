/*
 * Bundles ten feature services behind one IPowerSnapApiServices object, so a caller takes a single
 * dependency and reaches the user, company, calculator, file, login, OTP, chat bot, rating, teams
 * and quote operations through it. The constructor hands the settings, the REST client and the
 * ClientState cache to ServiceBase and stores each service as given. It makes no calls of its own
 * and checks no argument for null.
 */
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Infrastructure
{
    public class PowerSnapApiServices : ServiceBase, IPowerSnapApiServices
    {
        /// <summary>
        /// The three underscored parameters go only to the base constructor, and the other ten map
        /// one-to-one onto properties, so whoever builds this class must supply all thirteen.
        /// </summary>
        public PowerSnapApiServices(IAppSettings _appSettings,
            IRestClient _restClient, IAppCacheService<ClientState> _appCache, IUserService userService, ICompanyService companyService, ICalculatorService calculatorService, IFileService fileService, ILoginService loginService, IOtpService otpService, IChatBotService botService, IAppRatingService appRatingService, ITeamsService teamsService, IQuoteService quoteService) : base(_appSettings, _restClient, _appCache)
        {
            UserService = userService;
            CompanyService = companyService;
            CalculatorService = calculatorService;
            FileService = fileService;
            LoginService = loginService;
            OtpService = otpService;
            ChatBotService = botService;
            AppRatingService = appRatingService;
            TeamsService = teamsService;
            QuoteService = quoteService;
        }

        /// <summary>
        /// Get-only, so the service references are fixed once construction ends.
        /// </summary>
        public IUserService UserService { get; }
        public ICompanyService CompanyService { get; }
        public ICalculatorService CalculatorService { get; }
        public IFileService FileService { get; }
        public ILoginService LoginService { get; }
        public IOtpService OtpService { get; }
        public IChatBotService ChatBotService { get; }
        public IAppRatingService AppRatingService { get; }
        public ITeamsService TeamsService { get; }
        public IQuoteService QuoteService { get; }
    }
}
