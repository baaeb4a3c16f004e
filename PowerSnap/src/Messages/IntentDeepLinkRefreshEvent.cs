namespace PowerSnap.Messages
{
    /// <summary>
    /// Published when the dashboard is left while a file card opened from a notification is pending, so that the file
    /// pages reload it: the file page indicator and the referral link of the notification.
    /// </summary>
    public class IntentDeepLinkRefreshEvent
    {
        public IntentDeepLinkRefreshEvent(string filePageIndicator, string referralUri)
        {
            FilePageIndicator = filePageIndicator;
            ReferralUri = referralUri;
        }

        public string FilePageIndicator { get; }

        public string ReferralUri { get; }
    }
}
