namespace PowerSnap.Helpers
{
    /// <summary>
    /// Analytics event names of the Teams pages.
    /// </summary>
    public static class EventNameConstant
    {
        public const string BiometricSuccess = "biometric_success";
        public const string BiometricFailed = "biometric_failed";
        public const string RefreshTokenSuccess = "refresh_token_success";
        public const string RefreshTokenFailure = "refresh_token_failure";
        public const string FileTab = "file_tab";
        public const string EmailHyperlink = "email_hyperlink";
        public const string SaveContactButton = "save_contact_button";
    }
}
