namespace PowerSnap.Helpers
{
    /// <summary>
    /// Error texts shown from code.
    /// </summary>
    public static class ErrorConstants
    {
        public const string MailBoxFailureMessage = "No email app is set up on this device.";
    }
}
