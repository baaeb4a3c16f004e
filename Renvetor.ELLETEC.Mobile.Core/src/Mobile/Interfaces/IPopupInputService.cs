namespace Renvetor.ELLETEC.Mobile.Core.Interfaces
{
    /// <summary>
    /// Shows the app's popups and returns what the user answered.
    /// </summary>
    public interface IPopupInputService
    {
        Task<string> ShowInputTextOkCancelAlertPopup(string titleText, string placeHolderText, string okButtonText, string cancelButtonText, string validationLabelText);

        Task<string> SaveQuoteAlertPopup(bool isWarningSignEnabled, string existingQuoteName, bool isQuoteNameExist);

        Task<string> ShowMessageOkCancelAlertPopup(string titleText, string messageText, string okButtonText, string cancelButtonText, bool isFromDeleteQuote = false, string messageLabel2 = "", string boldLabel1 = "", string boldLabel2 = "");

        Task<object> ShowInputSelectionPopup(string titleText, List<object> selectionList);

        Task<object> ShowFloatingActionPopup(List<object> floatingActionButtonList, string position);

        Task<object> ShowCalculatorOptionalInputPopup(string titleText, object selectionList);

        Task<object> ShowEmailContactsPopup(string titleText, object selectionList, string emailIdValue, string selectionCriteria);

        Task<object> ShowFileCardEmailContactsPopup(object selectionList, object fileContactList);

        Task CloseLastPopup();

        Task<string> ShowMessageOkAlertPopup(string titleText, string messageText, string okButtonText, string subTitleText = null, bool isAnimationEnabled = true);

        Task<object> ShowAdditionalDocumentsOptionalInputPopup(string titleText, object selectionList, object bindingContext);

        Task<object> ShowFileToolTip(System.Drawing.Rectangle rectangle, double statusBarHeight = 0);

        Task<object> ShowStartOrderToolTip(string companyFeature, object rectangle, double statusBarHeight = 0);

        Task<object> ShowMoreMenuToolTip(System.Drawing.Rectangle rectangle, double tabBarWidth, double tabBarHeight);

        Task<object> ShowChatBotView(string chatStatus, List<object> botMessage, string sartorderfrom);

        Task<object> ShowPdf();

        Task<object> ShowFullMessage(string fullmsg);

        Task<object> ShowAppRatingView();

        Task<object> ShowFilterView();

        Task<string> ShowTeamsEditContactAlertPopup(string titleText, bool emailReadOnly, bool mobileReadOnly, string cancelButtonText, string okButtonText);

        Task<object> ShowVerifyTeamsInvitePopup(object teamsPendingInvite);

        Task<object> ShowMessageOkCancelAlertPopupWoTitle(string messageText, string cancelButtonText, string okButtonText);

        Task<object> ShowAddTeamMateFilterView();

        Task<object> ShowStatusFilterView();
    }
}
