namespace PowerSnap.Helpers
{
    /// <summary>
    /// The Teams screen's invite statuses, actions and alert texts.
    /// </summary>
    public static class TeamsScreenConstant
    {
        public const string Pending = "Pending";
        public const string ReInvited = "ReInvited";
        public const string Edit = "Edit";
        public const string Close = "Close";
        public const string EditAlertTitle = "Edit Contact";
        public const string RevokeAlertTitle = "Revoke Access";
        public const string RevokeAlertMessage = "Are you sure you want to revoke this teammate's access?";
        public const string RevokeSuccessTitle = "Access Revoked";
        public const string RevokeSuccessMessage = "The teammate's access has been revoked.";
        public const string ResendAlertTitle = "Resend Invite";
        public const string ResendAlertMessage = "Do you want to resend this invite?";
        public const string ResendAlertOk = "Resend";
        public const string ResendAlertCancel = "Cancel";
        public const string ResendSuccessTitle = "Invite Sent";
        public const string ResendSuccessMessage = "The invite has been sent again.";
    }
}
