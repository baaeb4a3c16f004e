/*
 * Gathers fixed values used across the app: storage and cache names built from the package name, a
 * default notification channel's identity, and the web pages for legal and privacy text plus an
 * image shown when the network is unavailable.
 */
namespace PowerSnap.Helpers
{
    public static class Constants
    {
        /// <summary>
        /// These are static readonly, not const, because App.PackageName can only be interpolated
        /// at run time, and each name gets it as a prefix.
        /// </summary>
        public static readonly string SharedPreferencesName = $"{App.PackageName}.pref";
        public static readonly string OAuthLoginCacheKey = $"{App.PackageName}.oauthlogin";
        public static readonly string AppCacheFileName = $"{App.PackageName}.appcache";

        public const string ChannelId = "default";
        public const string ChannelName = "Default";
        public const string ChannelDescription = "The default channel for notifications.";

        public const string TermsOfUseUrl = "https://portal.example/PrivacyPolicy/TermsOfUse";
        public const string TrgpsAboutUrl = "https://portal.example/PrivacyPolicy/AboutElneLia";
        public const string PrivacyUrl = "https://portal.example/PrivacyPolicy/PrivacyPolicy";
        public const string PrivacyChoicesUrl = "https://portal.example/PrivacyPolicy/PrivacySettings";
        public const string NoNetworkIcon = "https://cdn.example/support/search-results@3x.png";
    }
}
