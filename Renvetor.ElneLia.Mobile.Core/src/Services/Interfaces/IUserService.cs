/*
 * Declares user-related calls: dynamic popup data, creating and reading users, document, quote and
 * general emails, feedback lists and submission, notification preferences, address lookup,
 * chat-bot config, property tax, and device-id registration and lookup. Several reads return an
 * isCached flag with the data. Most calls need device density and type and user or company
 * identifiers.
 */
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.ObjectModel;

namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    public interface IUserService
    {
        Task<ServiceResponse<DynamicPopup>> GetDynamicPopupData();

        /// <summary>
        /// Returns the created user as a UserReqBody.
        /// </summary>
        Task<ServiceResponse<UserReqBody>> CreateUserAsync(string deviceDensity, string deviceType, User newUser);

        /// <summary>
        /// Pairs the saved user with an isCached flag.
        /// </summary>
        Task<ServiceResponse<(UserReqBody savedUser, bool isCached)>> GetUserAsync(string deviceDensity, string deviceType, Guid companyGuid, string companyCode, string userId, string UserCode);

        Task<ServiceResponse<bool>> SendDocumentMail(string operationName, List<DocInfo> documents, string mailSubject, string mailMessage, string mailTo, string quoteDate, User userInfo);

        /// <summary>
        /// Builds the quote email from the calculator inputs, the additional controls, the output
        /// and its ResponseInfo&lt;Error&gt;, with a ColSpan for the layout.
        /// </summary>
        Task<ServiceResponse<bool>> QuoteResultMail(Dictionary<string, string> emailValues, List<CalculatorControl> calculatorInputData, List<CalculatorControl> additionalControls, CalculatorOutputResponse calculatorOutputData, User userInfo, ResponseInfo<Error> calculatorOutputError, ColSpan colSpan);

        /// <summary>
        /// documentUrl, propertyAddress, documents and tasks are optional and default to null, so
        /// one method serves different email operations named by operationName.
        /// </summary>
        Task<ServiceResponse<bool>> SendEmail(string operationName, Dictionary<string, string> emailValues, User userInfo, string documentUrl = null, string propertyAddress = null, List<DocInfo> documents = null, List<Tasks> tasks = null);

        Task<ServiceResponse<(FeatureListResponse features, bool isCached)>> GetFeedbackFeatureList();

        Task<ServiceResponse<(AppStoreFeedbackResponse appStoreFeedbackConfigValue, bool isCached)>> GetAppStoreFeedbackConfig();

        Task<ServiceResponse<(bool success, string failureMessage)>> SendFeedback(string selectedFeatureId, string feedbackText, string selectedRadioButtonValue, string userContactDetail, string deviceDensity, string deviceType, User user);

        Task<ServiceResponse<NotificationReqBody>> SaveNotificationSettings(string deviceDensity, string deviceType, string companyCode, string userId, string userCode, List<NotificationPreference> preferences);

        Task<ServiceResponse<(NotificationReqBody notificationInfo, bool isCached)>> GetNotificationSettings(string deviceDensity, string deviceType, string companyCode, string userId, string userCode);

        /// <summary>
        /// Returns a bare string token, not a ServiceResponse.
        /// </summary>
        Task<string> GetMelissaToken();

        /// <summary>
        /// Takes the search text, a token string, a dataCount limit and a state code, and returns
        /// addresses as an ObservableCollection along with a checkField string.
        /// </summary>
        Task<ServiceResponse<(ObservableCollection<PropertyAddress> propertyAddress, string checkField)>> GetMelissaData(string propertySearchText, string token, int dataCount, string stateCode);

        /// <summary>
        /// Returns the config as a bare string.
        /// </summary>
        Task<string> GetChatBotConfig();

        /// <summary>
        /// Looks up tax for a property address within a state, and returns ResPropertyTax paired
        /// with an Error.
        /// </summary>
        Task<ServiceResponse<(ResPropertyTax tax, Error error)>> GetPropertyTax(string propertyAddress, string userId, string stateCode, string deviceType, string deviceDensity, string companyCode, string UserCode);

        Task<ServiceResponse<SaveDeviceIdResponse>> SaveDeviceId(string deviceType, string deviceDensity, string deviceId, string userId);

        /// <summary>
        /// Looks up the user by deviceId together with a mobile number.
        /// </summary>
        Task<ServiceResponse<DeviceUserResponse>> GetDeviceUserId(string deviceDensity, string deviceType, string deviceId, string mobileNumber);
    }
}
