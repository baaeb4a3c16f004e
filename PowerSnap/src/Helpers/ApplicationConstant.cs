namespace PowerSnap.Helpers
{
    /// <summary>
    /// Values the Teams pages compare with service answers, the keys of the invitation values the Teams service reads,
    /// and the texts they show.
    /// </summary>
    public static class ApplicationConstant
    {
        public const string DeviceType = "DeviceType";
        public const string DeviceDensity = "DeviceDensity";
        public const string AccessToken = "AccessToken";
        public const string TenantType = "TenantType";
        public const string AnalyticsUserId = "user_id";
        public const string TokenExpired = "TokenExpired";
        public const string Success = "Success";
        public const string Failure = "Failure";
        public const string Pending = "Pending";
        public const string Revoked = "Revoked";
        public const string Expired = "Expired";
        public const string Alert = "Alert";
        public const string OK = "OK";
        public const string TryAgainLater = "Something went wrong. Please try again later.";
        public const string ResendInvitelimitReached = "You have reached the limit for resending this invite.";
        public const string NotValidEmail = "Enter valid Email ID";
        public const string NotValidMobile = "Enter valid Mobile Number";
        public const string MobileNumberMatches = "Mobile number matches your profile. Self invitations not allowed.";
        public const string EventBiometricSuccess = "Biometric Success";
        public const string EventBiometricFailed = "Biometric Failure";
        public const string EventRefreshTokenSuccess = "Refresh token success";
        public const string EventRefreshTokenFailure = "Refresh token failure";
        public const string EventRedirectedToLoginConfirmationPage = "Redirected to Login Confirmation Page";
    }
}
