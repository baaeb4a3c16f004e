/*
 * Builds a settings object from a list of key/value entries: the constructor looks up each known
 * key by its _key and copies its _value onto a string property, and sets a few numeric limits
 * directly. Most values stay strings exactly as given, without parsing or validation.
 */
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Renvetor.ElneLia.Mobile.Core.Models
{
    public class AppSettings : IAppSettings
    {
        # region Constructor
        /// <summary>
        /// Each First call throws InvalidOperationException if its key is absent, and a null list
        /// throws ArgumentNullException. If a key repeats, the first entry wins.
        /// </summary>
        public AppSettings(List<Add> appSettings)
        { 
            // Keys are compared with ordinal, case-sensitive string equality, so an entry keyed
            // "App.Name" does not satisfy this lookup. Each line rescans the list from the start.
            AppName = appSettings.First(x => x._key == "app.name")._value;
            AppConfig = appSettings.First(x => x._key == "app.config")._value;
            LocaleDefault = appSettings.First(x => x._key == "locale.default")._value;
            AppStoreiOS = appSettings.First(x => x._key == "app.store.ios")._value;
            AppStoreDroid = appSettings.First(x => x._key == "app.store.droid")._value;
            RedirectUri = appSettings.First(x => x._key == "app.redirecturi")._value;
            MelissaDataUrl = appSettings.First(x => x._key == "melissadataurl")._value;
            BotDirectLineUrl = appSettings.First(x => x._key == "bot.directline")._value;
            // The three API endpoints come from three separate keys and are stored as given;
            // nothing here joins a base address with a path.
            ApiEndpoint = appSettings.First(x => x._key == "api.prdendpoint")._value;
            ApiEndpointUser = appSettings.First(x => x._key == "api.prdendpoint.user")._value;
            ApiEndpointUserCompanyLogo = appSettings.First(x => x._key == "api.prdendpoint.usercompanylogo")._value;
            PrivacyPolicyUrl = appSettings.First(x => x._key == "prdprivacypolicyurl")._value;
            TermsOfUseUrl = appSettings.First(x => x._key == "prdtermsofuseurl")._value;
            // BuildEnvironment and the three counts below are fixed here, not read from
            // configuration.
            BuildEnvironment = string.Empty;
            // Example: 43200 minutes / 60 / 24 = 30 days.
            DateDifferenceInMinutes = 43200;
            // 60 minutes is one hour.
            StartOrderDateDifferenceInMinutes = 60;
            StartOrderCount = 5;


            ApiAuthEndpoint = appSettings.First(x => x._key == "api.auth")._value;
            ApiLoginType = appSettings.First(x => x._key == "api.logintype")._value;
            // ApiTimeOut is kept as the raw string with no numeric parse or range check, so a
            // value such as "abc" loads without error.
            ApiTimeOut = appSettings.First(x => x._key == "api.timeout")._value;

            // ErrorEnabled is a string, not a bool; an entry of "true" is stored as the text
            // "true".
            ErrorEnabled = appSettings.First(x => x._key == "error.enabled")._value;
            ErrorTitle = appSettings.First(x => x._key == "error.title")._value;
            ErrorDescription = appSettings.First(x => x._key == "error.description")._value;

            // Reads the same "api.auth" key as ApiAuthEndpoint, so both hold the same value after
            // construction.
            IdentityBaseUrl = appSettings.First(x => x._key == "api.auth")._value;
        }
        #endregion

        #region Properties
        public string AppName { get; }

        public string AppConfig { get; }

        /// <summary>
        /// Properties with setters can change after load; get-only ones keep their construction
        /// value.
        /// </summary>
        public string LocaleDefault { get; set; }

        public string AppStoreiOS { get; }

        public string AppStoreDroid { get; }

        public string RedirectUri { get; }

        public string MelissaDataUrl { get; set; }

        public string BotDirectLineUrl { get; }

        public string ErrorDescription { get; set; }

        public string ErrorTitle { get; set; }

        public string ErrorEnabled { get; set; }

        public string ApiEndpoint { get; set; }

        public string ApiEndpointUser { get; set; }

        public string ApiEndpointUserCompanyLogo { get; set; }

        public string ApiAuthEndpoint { get; set; }

        public string ApiTimeOut { get; set; }

        public string ApiLoginType { get; set; }

        public string BuildEnvironment { get; set; } 

        public string IdentityBaseUrl { get; }

        /// <summary>
        /// IdentityClientId and the Identity properties after it are get-only and never assigned in
        /// the constructor, so they are always null.
        /// </summary>
        public string IdentityClientId { get; }

        public string IdentityTenantId { get; }

        public string IdentityClientSecret { get; }

        public string IdentityClientResource { get; }

        public string IdentityScope { get; }

        public string PrivacyPolicyUrl { get; set; }
    
        public string TermsOfUseUrl { get; set; }

        /// <summary>
        /// This is settable, so the 43200 default from the constructor can be replaced after load.
        /// </summary>
        public int DateDifferenceInMinutes { get; set; }

        public int StartOrderDateDifferenceInMinutes { get; set; }

        public int StartOrderCount { get; set; }

        #endregion
    }
}
