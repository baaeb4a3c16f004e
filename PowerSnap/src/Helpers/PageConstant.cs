namespace PowerSnap.Helpers
{
    /// <summary>
    /// Page routes, and the name under which the Teams screen is remembered as the last visited page.
    /// </summary>
    public static class PageConstant
    {
        public const string TeamScreen = "TeamScreen";
        public const string AddTeamMatePage = "AddTeamMatePage";
        public const string LoginConfirmationPage = "LoginConfirmationPage";
    }
}
