/*
 * Holds the app's shared string and numeric values in one static class: analytics event names and
 * their messages, user-facing alert and error text, web API route names and format templates, UI
 * control and page identifiers, and a few process-wide flags. Nearly every member is const, so the
 * compiler copies its value into each calling assembly, and changing one means rebuilding those
 * callers as well. Three static boolean properties are the exception: they are mutable state
 * shared across the whole process and stay false until assigned. Values containing {0} or {1} are
 * templates to be filled with string.Format before use.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Constant Variables
    /// </summary>
    public static class Constants
    {
        #region OfflineSyncDataFilter
        /// <summary>
        /// Keys for filtering offline sync data. They are case-sensitive literals, so any
        /// comparison against them has to match the exact lowercase spelling.
        /// </summary>
        public const string Info = "info";
        public const string UserId = "user_id";
        public const string FileNumber = "file_number";
        #endregion

        #region Firebase Event names

        // PhoneWindow
        public const string PhoneNumber = "phone_number";

        // EmailWindow name
        public const string EmailId = "email_id";

        // DocumentsTab window name
        public const string FilesTab = "files_tab";

        // PropertyDetails window name
        public const string FileCard = "file_card";

        // TeamScreen window name
        public const string TeamScreen = "TeamScreen";

        // AddTeamMate page window name
        public const string AddTeamMate = "AddTeamMate";

        // ExternalPhoneHyperlink
        public const string PhoneHyperlink = "phone_number_hyperlink";

        // ExternalEmailHyperlink
        public const string EmailHyperlink = "email_hyperlink";

        // ExternalLocationHyperlink
        public const string LocationHyperlink = "closing_location_hyperlink";

        // FileInformationPage name
        public const string ConfirmButton = "confirm_button";

        /// <summary>
        /// From here on, the event names have no per-window comment. Most use lowercase snake_case,
        /// but several mix case, such as AppRating_Show or InAppReviewCalled. Each value has to
        /// stay exactly as written for the same event to keep its name.
        /// </summary>
        public const string OktaSuccess = "okta_success";
        public const string OktaFailure = "okta_failure";
        public const string VerifyButton = "verify_button";
        /// <summary>
        /// SendOtp holds the event name send_otp, while SendOTP in the WebAPI region is a separate
        /// member that holds a route name. C# names are case-sensitive, so the two do not clash,
        /// but picking the wrong one still compiles.
        /// </summary>
        public const string SendOtp = "send_otp";

        public const string ResendOtp = "resend_otp_button";
        public const string NewUser = "new_user_login";
        public const string ProfileUpdate = "profile_update";
        public const string BiometricSuccess = "biometric_success";
        public const string BiometricFailure = "biometric_failed";
        public const string RefreshTokenSuccess = "refresh_token_success";
        public const string RefreshTokenFailure = "refresh_token_failure";
        /// <summary>
        /// Unlike the other event names, these two values start with an underscore. They read as
        /// suffixes to be joined to another string rather than as complete names on their own.
        /// </summary>
        public const string BiometericOn = "_biometric_on";
        public const string BiometericOff = "_biometric_off";
        public const string ViewDocument = "view_document";
        public const string DbUpdate = "db_update";
        public const string OktaMfa = "okta_smsmfa";
        /// <summary>
        /// Send_Feedback is the analytics event name. SendFeedback in the WebAPI region is a
        /// different member with a different value, despite the similar name.
        /// </summary>
        public const string Send_Feedback = "send_feedback";
        public const string UpdateBadge = "update_badge";
        public const string FileShare = "file_share";
        public const string NotificationSetting = "notification_settings";
        public const string AppRatingShow = "AppRating_Show";
        public const string AppRatingDismissed = "AppRating_Dismissed";
        public const string AppRatingSubmited = "AppRating_Submited";
        public const string AppFeedBackSubmited = "AppFeedBack_Submited";
        public const string DoyouLikePowerSnapShow = "DoyouLikePowerSnap_Show";
        public const string DoyouLikeYesResponse = "DoyouLikeYesResponse";
        public const string DoyouLikeNoResponse = "DoyouLikeNoResponse";
        public const string InAppReviewCalled = "InAppReviewCalled";
        public const string FloatingActionButtonClicked = "FloatingActionButton_Clicked";
        public const string FloatingActionButtonSendUsFeedback = "FloatingActionButton_SendUsFeedback";
        /// <summary>
        /// At 39 characters this is the longest event name in the region. Firebase Analytics limits
        /// event names to 40 characters, so new names should not grow past that.
        /// </summary>
        public const string FloatingActionButtonWebPage = "FloatingActionBtn_RealSourceUniverstity";


        #endregion

        #region Event Messages
        /// <summary>
        /// These are human-readable sentences with spaces and capitals, unlike the snake_case event
        /// names above.
        /// </summary>
        public const string OktaFailureMessage = "OKTA failure";
        public const string BiometricFailureMessage = "Biometric Failure";
        public const string BiometricSuccessMessage = "Biometric Success";
        public const string RedirectOtpPage = "Redirected to Otp page";
        public const string OtpMessage = "OTP has been sent";
        public const string DocumentViewMessage = "Redirected to view document";
        public const string RedirectFileCard = "Redirected to file card page";
        public const string RedirectLoginConfirm = "Redirected to login confirmation page";
        public const string RedirectOkta = "Redirected to OKTA login page";
        public const string RedirectNewUser = "Redirected to New user page";
        public const string RedirectFileInfo = "Redirected to file information page";
        public const string RedirectEmail = "Redirected to email app";
        public const string RedirectPhone = "Redirected to phone dialer";
        public const string RedirectMap = "Redirected to maps";
        public const string UpdateMessage = "Problem in saving user information";
        public const string UpdateSuccess = "Profile updated successfully";
        public const string TokenSuccessMessage = "Refresh token success";
        public const string TokenFailureMessage = "Refresh token failure";
        public const string TokenRevokeInitiated = "Token revoked";
        public const string DbUpdateFailureMessage = "Db update failure";
        /// <summary>
        /// This holds the same text as Success_FeedbackSubmitted in the error region. They are
        /// separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public const string FeedbackSubmittedMessage = "Feedback Submitted";
        public const string FeedbackFailureMeesage = "Failure in submitting feedback";
        public const string UpdateBadgeFailureMeesage = "Failure in updating badge";
        public const string RedirectFileShare = "Redirected to file share page";
        public const string RedirectNotificationSetting = "Redirected to notification settings page";

        /// <summary>
        /// The Is prefix here does not mark a boolean. These are message strings like the rest of
        /// the region.
        /// </summary>
        public const string IsAppRatingSubmited = "App Rating Score Submitted";
        public const string IsAppRatingFeedBackSubmited = "App Rating Feed Back Text Submitted";
        public const string IsAppRatingPopupShown = "Show App Rating Popup From CalculatorPage";

        public const string CaptureDoyouLikeYesResponse = "Yes,ShowInAppReview popup";
        public const string CaptureDoyouLikeNoResponse = "No,Navigate to SendUsFeedbackPage";

        public const string IsinAppReviewCalled = "Yes,InAppStoreReviewCalled";

        public const string IsAppRatingShownFromFileCard = "Show App Rating Popup From FileCardPage";

        /// <summary>
        /// Screen labels written as plain text. Nothing ties them to the page keys declared further
        /// down.
        /// </summary>
        public const string ScreenFileCardOutput = "Filecard Output Screen";
        public const string ScreenLoginConfirmation = "Login Confirmation Screen";
        public const string ScreenLoginNewUser = "Login New User Screen";
        public const string ScreenVerifyOtp = "Verify OTP Screen";
        public const string ScreenEmailDocumentUrl = "Email document link Screen";
        public const string ScreenEmailQuote = "EmailQuote Screen";
        public const string ScreenSendFeedback = "SendFeedback Screen";

        #endregion

        /// <summary>
        /// UI text and identifiers follow without a region. Control ids such as OtherFeesOne are
        /// plain strings, so the compiler cannot catch a mismatch with the control they name.
        /// </summary>
        public const string ChangeCompanyMessage = "All previously saved quotes will be lost. Are you sure you want to change company?";
        public const string OtherFeesOneControlId = "OtherFeesOne";
        public const string OtherFeesTwoControlId = "OtherFeesTwo";
        public const string BuyerCommissionControlId = "BuyerCommission";
        public const string SellerCommissionControlId = "SellerCommission";
        public const string OtherCommissionControlId = "OtherCommission";
        public const string TotalCommissionControlId = "TotalCommission";
        /// <summary>
        /// Symbols for formatting amounts. CommaSymbol is a bare comma, while CommaSeperator below
        /// adds a trailing space, so "a" + CommaSeperator + "b" gives "a, b".
        /// </summary>
        public const string CurrencySymbol = "$";
        public const string PercentageSymbol = "%";
        public const string CommaSymbol = ",";
        /// <summary>
        /// Page keys mix casing: the first two are lowercase and the rest are PascalCase. Each must
        /// match the key it is looked up by exactly.
        /// </summary>
        public const string DashboardPage = "dashboardpage";
        public const string ProfilePage = "profilepage";
        public const string ProfilePhotoEditPage = "ProfilePhotoEditPage";
        public const string VerifyOtpPage = "VerifyOtpPage";
        public const string CompanyListPage = "CompanyListPage";
        public const string RenvetorTenant = "Renvetor";
        public const string PrivacyPolicy = "Privacy Policy";
        public const string TermsOfUse = "Terms of Use";
        public const string DocumentWarning = "No Documents available for this file";
        public const string ProgressWarning = "No progress available for this file";
        public const string ShareWarningMsg = "No progress or documents available to share for this file.";
        public const string EmailValidationMsg = "Please make sure all email addresses are valid.";
        public const string EmailSentMsg = "Your email has been sent.";
        public const string EmailOtp = "EmailOtp";
        public const string EnterEmailMsg = "Please enter an email.";
        public const string EnterSubjectMsg = "Please enter a subject.";
        public const string EnterBriefMsg = "Please enter a brief message.";
        /// <summary>
        /// The 30-second wait is only wording. No delay is defined or enforced in this class.
        /// </summary>
        public const string TooManyAttemptsAlert = "You have exceeded maximum attempts to login with biometric. Please wait 30 seconds or login with user name and password.";
        public const string EnableSettings = "Enable Settings";
        public const string NotificationSettings = "Notification Settings";
        public const string Cancel = "Cancel";
        public const string NotificationWarningMsg = "Notifications are not enabled in your Device.  Please update your settings.";
        public const string PositionLeft = "Left";
        public const string PositionRight = "Right";
        public const string IPhone14ProMax = "iPhone15,3";
        #region Azure And API Configuration
        /// <summary>
        /// Connection string for push notification registration. Its SharedAccessKeyName selects
        /// the listen access policy, and NotificationHubName below names the hub it connects to.
        /// </summary>
        public const string ListenConnectionString = "Endpoint=sb://pushhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SharedAccessKey>";
        public const string AndroidProjectNumber = "<AndroidProjectNumber>";
        public const string NotificationHubName = "MobileAppPush";

        #endregion


        #region Date Time Format
        /// <summary>
        /// A custom date and time pattern. hh is the 12-hour clock and tt is the AM/PM designator,
        /// so 13:05:09 is written as 01:05:09 PM. MM means month and mm means minutes, so swapping
        /// them produces wrong output without any error. The text for tt depends on the culture
        /// passed when formatting or parsing.
        /// </summary>
        public const string Datetimeformat = "MM/dd/yyyy hh:mm:ss tt";

        #endregion

        #region Misc Constants
        /// <summary>
        /// Unlike every other member, these three are settable static properties. The whole process
        /// shares one copy of each, and each stays false until something assigns it.
        /// </summary>
        public static bool IsFilePicker { get; set; }
        public static bool IsfileDisplay { get; set; }
        public static bool DisablePreviewIcons { get; set; }
        public const int MelissaDataCount = 3;
        /// <summary>
        /// A comma followed by one space, for joining items. HyphenSeperator below puts its space
        /// before the hyphen instead, so appending it to "x" gives "x -".
        /// </summary>
        public const string CommaSeperator = ", ";
        /// <summary>
        /// These three node names differ only by a letter or a prefix. They are separate keys and
        /// cannot be used in place of one another.
        /// </summary>
        public const string ResponseNode = "Response";
        public const string ResultsNode = "Results";
        public const string ResultNode = "Result";
        public const string HyphenSeperator = " -";
        /// <summary>
        /// Both addresses point at the Bot Framework Direct Line service and end with a slash, so
        /// an appended conversation id needs no extra separator. The first uses the /api path and
        /// the second uses the /v3/directline path.
        /// </summary>
        public const string BaseAddress = "https://directline.botframework.com/api/conversations/";
        public const string SendOrRecieveActivity = "https://directline.botframework.com/v3/directline/conversations/";
        #endregion
        public const string WelcomeTitle = "Welcome to PowerSnap!";
        public const string ChangeCompanyTitle = "Change Company";
        public const string NoContactsMessage = "No contacts available please contact your Title/Escrow company for assistance at ";
        public const string DeniedAccessMsg = "You have denied access contact permissions earlier. Please navigate to app settings and enable it";
        public const string FullView = "Full Access";
        public const string FileView = "File Level";
        /// <summary>
        /// The step keys pair with their button captions by position: StepI goes with
        /// StepIButtonText, and the same holds for the other two steps.
        /// </summary>
        public const string StepI = "StepI";
        public const string StepII = "StepII";
        public const string StepIII = "StepIII";
        public const string StepIButtonText = "NEXT (SELECT TEAMMATES)";
        public const string StepIIButtonText = "NEXT (CONFIRM SELECTIONS)";
        public const string StepIIIButtonText = "SEND INVITE(S)";
        /// <summary>
        /// The escaped quotes put the button name inside double quotes in the displayed text.
        /// </summary>
        public const string NoSharedFileMessage = "You have not Shared any file(s). Please click the \"Add Teammate\" button to share your file(s)";
        public const string PropCountErrorMsg = "Max files have been selected";
        public const string SaveButtonTapped = "save_contact_button";
        public const string RevokeAccess = "revoke_access";
        /// <summary>
        /// A format template. For example, string.Format(RevokeAccessInvitationId, "A1") yields
        /// "revoke_access_for_InvitationId: A1". EditNameInvitationId and ResendInviteInvitationId
        /// follow the same pattern.
        /// </summary>
        public const string RevokeAccessInvitationId = "revoke_access_for_InvitationId: {0}";
        public const string EditName = "edit_name";
        public const string EditNameInvitationId = "edit_name_for_InvitationId: {0}";
        public const string ResendInvite = "resend_invite";
        public const string ResendInviteInvitationId = "resend_invite_for_InvitationId: {0}";
        public const string IStatusNotAvailableMessage = "You have no results. Please check your filters.";
        public const string FeedbackTextMessage = "Do you like PowerSnap!?";

        // Permission
        public const string ContactsPermission = "ContactsPermission";

        #region Error Constant Values
        /// <summary>
        /// Sentences and short codes share this region. ERROR001, Error0000, Error_001 and Error500
        /// each use a different code format ("ERROR:001", "Error:0000", "ERR_001", "500"), so a
        /// comparison must use the exact member, because none of them matches another.
        /// </summary>
        public const string Error_DynamicPopupData = "Problem in retrieving Dynamic Popup data";
        public const string NoData = "No Data";
        public const string AppVersionError = "AppVersionError";
        public const string Error = "Error";
        public const string Body = "Body";
        public const string ErrorCode = "ErrorCode";
        public const string ERROR001 = "ERROR:001";
        public const string Error_CompanyDetails = "Problem in retrieving Company details";
        public const string Error_CompanyList = "Problem in retrieving Company list";
        public const string Error_Quotes = "Problem in retrieving Quotes Data";
        public const string Error_SaveQuote = "Problem in saving Quotes Data";
        public const string Error_DeleteQuote = "Problem in deleting Quotes Data";
        /// <summary>
        /// TokenExpired and AccessToken sit among the error values but are short identifiers, not
        /// sentences. AccessToken uses the lowercase access_token form.
        /// </summary>
        public const string TokenExpired = "TokenExpired";
        public const string AccessToken = "access_token";
        public const string Error_RetrievingFile = "Problem in retrieving File";
        public const string Failed = "Failed";
        public const string DeviceIdSuccess = "Device Id saved successfully";

        public const string Error_UpdatingBadge = "Problem in updating badge count";
        public const string Success_UpdatingBadge = "Badge Updated successfully";
        public const string Error_RetrievingMessage = "Problem in retrieving Messages";
        public const string NoDateAvailable = "No Data available";
        public const string Error_SendingMessage = "Problem in sending message";
        public const string Error_Login = "Unable to Proceed to Login. Please try again";
        public const string Error_SendingOtp = "Problem in sending one time password. Please confirm your mobile phone number and try again.";
        /// <summary>
        /// The six-digit length appears only in the text. Nothing here checks the length.
        /// </summary>
        public const string Error_VerifyingOtp = "Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.";
        public const string Error_SendingInvite = "Problem in sending invite(s)";
        public const string Error_RetrievingInvite = "Problem in retrieving agent's invite(s)";
        public const string Error_ReSendingInvite = "Problem in re-sending invite";
        public const string Error_ValidatingAgentAccess = "Problem in validating agent access.Please try after sometime.";
        public const string Error_SavingUserData = "User data not saved.";
        public const string Error_GettingUserId_Device = "User does not exist for this Device Id.";
        public const string Error_GettingUserId_Mobile = "User does not exist for this Mobile Number.";
        public const string Error_SavingDeviceId = "DeviceId not saved.";
        public const string Error0000 = "Error:0000";
        public const string Error_RetrievingUserData = "Problem in retrieving user data";
        public const string Error_DeliveringDocumentMail = "Document mail couldn't be delivered successfully.";
        public const string Error_DeliveringStartOrderMail = "Open order mail couldn't be delivered successfully.";
        public const string Error_DeliveringQuoteMail = "Email Quote couldn't be delivered successfully.";
        public const string Error_DeliveringMail = "Email couldn't be delivered successfully";
        public const string Error_RetrievingFeedbackFeature = "Problem in retrieving feedback feature data";
        public const string Error_RetrievingFeedbackConfig = "Problem in retrieving feedback config data";
        public const string Error_SendingFeedback = "Problem in submitting feedback";
        /// <summary>
        /// This holds the same text as FeedbackSubmittedMessage. Keep both in mind when changing
        /// the wording.
        /// </summary>
        public const string Success_FeedbackSubmitted = "Feedback Submitted";
        public const string Error_RecievingMelissaToken = "Couldn't receive melissa token";
        public const string Error500 = "500";
        public const string Error_001 = "ERR_001";
        public const string Error_002 = "ERR_002";
        public const string Error_GetAppRatingConfig = "Problem in retrieving App Rating Config data";
        #endregion

        #region WebAPI

        /// <summary>
        /// Route names for the web API. Most are plain segments, but the ones with {n} placeholders
        /// must be filled by string.Format before use.
        /// </summary>
        public const string GetDynamicData = "DynamicPopup";
        public const string CalculatorDetailWebApi = "CalculatorDetailWebApi";
        public const string CalculateCcApi = "CalculateCcAPI";
        public const string SaveBotOrder = "SaveBotOrder";
        public const string CompanyList = "SettlementCompanyList";
        public const string CompanyDetail = "CompanyDetailWebAPI";
        /// <summary>
        /// SaveUpdateQuote and the three quote templates below all share the Quote route. The
        /// templates add an id or a query string after it.
        /// </summary>
        public const string SaveUpdateQuote = "Quote";
        /// <summary>
        /// For example, string.Format(DeleteQuote, 42) gives Quote?quoteId=42. string.Format
        /// inserts the value as it is and does not URL-encode it.
        /// </summary>
        public const string DeleteQuote = "Quote?quoteId={0}";
        /// <summary>
        /// Takes four arguments in order: a path segment, userId, companyCode and quoteSet. For
        /// example, ("x", "u1", "C", 2) gives Quote/x?userId=u1&amp;companyCode=C&amp;quoteSet=2.
        /// With fewer than four arguments, string.Format throws FormatException.
        /// </summary>
        public const string GetQuotesList = "Quote/{0}?userId={1}&companyCode={2}&quoteSet={3}";
        public const string GetQuotesDetails = "Quote/{0}?quoteId={1}";
        public const string CoreOrderDetails = "CoreOrderDetails";
        public const string CombinedCoreOrderList = "CombinedCoreOrderList";
        public const string UpdateLastViewedDateTime = "UpdateLastViewedDateTime";
        public const string GetTotalBadgeCountByUser = "GetTotalBadgeCountByUser";
        public const string GetFileCardMessage = "GetFileCardMessage";
        public const string SaveMessage = "SaveMessage";
        public const string UpdateMessageReadStatus = "UpdateMessageReadStatus";
        public const string GetTenantType = "GetTenantType";
        public const string GetUserSmsFactor = "GetUserSmsFactor";
        public const string SendOTP = "SendOTP";
        public const string GenerateEmailOtp = "GenerateEmailOtp";
        /// <summary>
        /// The member name ends in OTP while the value ends in Otp. The value is the route text, so
        /// keep its casing when editing.
        /// </summary>
        public const string VerifyEmailOTP = "VerifyEmailOtp";
        public const string VerifyOTP = "VerifyOTP";
        public const string TeamsSendOtp = "TeamsSendOtp";
        public const string TeamsVerifyOtp = "TeamsVerifyOtp";
        public const string TeamAgentInvite = "TeamAgentInvite";
        public const string TeamsDashboardInfo = "TeamsDashboardInfo";
        public const string TeamsPendingInvites = "TeamsPendingInvites";
        public const string TeamsInviteeAction = "TeamsInviteeAction";
        public const string TeamsInvitorAction = "TeamsInvitorAction";
        public const string TeamAgentReInvite = "TeamAgentReInvite";
        public const string TeamsValidateAccess = "TeamsValidateAccess";

        public const string SubmitAppRatingUser = "SubmitAppRatingUser";
        public const string SubmitAppRating = "SubmitAppRating";
        public const string UpdateAppRatingUserFeedbackText = "UpdateAppRatingUserFeedbackText";

        public const string UserDetailsSave = "UserDetailsSave";
        public const string SaveDeviceId = "SaveDeviceId";
        public const string GetUserInfo = "GetUserInfo";
        public const string GetDeviceUserId = "GetDeviceUserId";


        public const string MailDocumentWebApi = "MailDocumentWebApi";
        public const string StartOrder = "StartOrder";
        public const string EmailResultWebApi = "EmailResultWebApi";
        public const string SendEmail = "SendEmail";

        public const string FeatureList = "FeatureList";
        public const string GetStoreFeedbackConfig = "GetStoreFeedbackConfig";
        public const string SendFeedback = "SendFeedback";
        public const string SaveNotificationSetting = "SaveNotificationSetting";
        public const string GetNotificationSettingsInfo = "GetNotificationSettingsInfo";
        public const string GetMelissaToken = "GetMelissaToken";
        public const string GetPropertyTax = "GetPropertyTax";
        public const string GetChatBotConfig = "GetChatBotConfig";

        /// <summary>
        /// A two-argument template. For example, string.Format(AppRatingConfig, "a", "b") gives
        /// AppRatingConfig/a/b.
        /// </summary>
        public const string AppRatingConfig = "AppRatingConfig/{0}/{1}";
        #endregion


        /// <summary>
        /// Each animation-setting event name is followed by its message. The two alert texts below
        /// use typographic quotes, and those quotes are part of the strings.
        /// </summary>
        public const string SystemAnimationDisabled = "settings_remove_animations_On";
        public const string SystemAnimationDisabledMessage = "Found System Device Remove Animation as Enabled";
        public const string UserEnabledSystemAnimation = "settings_remove_animations_User_Disabled";
        public const string UserEnabledSystemAnimationMessage = "User Disabled Device Remove Animation";
        public const string UserDeniedSystemAnimation = "settings_remove_animations_User_Denied";
        public const string UserDeniedSystemAnimationMessage = "User Denied to Disable Device Remove Animation";
        public const string SystemAnimationDisabledAlertMsg = "Your animation settings are not enabled on your device. In order to proceed using the app, please go to your settings screen, search for “Remove Animations” and then disable the “Remove Animations” settings.";
        public const string SystemAnimationDeniedAlertMsg = "To launch the app, please disable the “Remove Animations” settings. Please go to your settings screen, search for “Remove Animations” and disable.";
        public const string Settings = "Settings";
        /// <summary>
        /// These calculator codes are uppercase and all start with ADDCALC, so a
        /// StartsWith(AddCalc) check matches all four. Only an equality comparison tells them
        /// apart.
        /// </summary>
        public const string AddCalc = "ADDCALC";
        public const string AddCalcRb = "ADDCALCRB";
        public const string AddCalcMp = "ADDCALCMP";
        public const string AddCalcRefi = "ADDCALCREFI";

        public const string DuplicatePhoneValidationMsg = "This mobile number is already associated with an account. Please enter in a valid phone number to continue.";
    }

}
