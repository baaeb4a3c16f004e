/*
 * Declares the app's configuration values: app identity, store links, error banner text, API
 * endpoints and timeouts, identity-provider settings, legal URLs and date thresholds in minutes.
 * Members with setters can be reassigned through the interface. The identity values, AppName,
 * AppConfig, the store links and RedirectUri are read-only here.
 */
namespace Renvetor.ElneLia.Mobile.Core.Interfaces
{
    public interface IAppSettings
    {
        string AppName { get; }

        string AppConfig { get; }

        string LocaleDefault { get; set; }

        string AppStoreiOS { get; }

        string AppStoreDroid { get; }


        string ErrorDescription { get; set; }

        string ErrorTitle { get; set; }

        /// <summary>
        /// Typed as string rather than bool, so callers must parse it.
        /// </summary>
        string ErrorEnabled { get; set; }

        string ApiEndpoint { get; set; }

        string ApiEndpointUser { get; set; }

        string ApiEndpointUserCompanyLogo { get; set; }

        string ApiAuthEndpoint { get; set; }

        /// <summary>
        /// Typed as string, so a caller needing a number or TimeSpan must parse it first.
        /// </summary>
        string ApiTimeOut { get; set; }

        string ApiLoginType { get; set; }

        string BuildEnvironment { get; set; }

        string IdentityBaseUrl { get; }

        string IdentityClientId { get; }

        string IdentityTenantId { get; }

        string IdentityClientSecret { get; }

        string IdentityClientResource { get; }

        string IdentityScope { get; }

        string PrivacyPolicyUrl { get; set; }

        string TermsOfUseUrl { get; set; }

        int DateDifferenceInMinutes { get; set; }

        int StartOrderDateDifferenceInMinutes { get; set; }

        int StartOrderCount { get; set; }

        string RedirectUri { get; }

        string MelissaDataUrl { get; set; }

        /// <summary>The chat bot's Direct Line service ("bot.directline").</summary>
        string BotDirectLineUrl { get; }
    }
}
