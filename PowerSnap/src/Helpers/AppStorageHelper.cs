/*
 * Reads and writes the app cache held by the injected services. Most helpers set one or a few
 * fields on the shared cached State and then persist it with Save. Auth info is persisted with
 * SaveToSecureStorage instead. The commission-saved flag is a separate keyed value, written by
 * SetCommissionFieldsSavedTrue and read back through GetAppDataFromStorage. The void helpers start
 * Save and return without waiting for it to finish. The dynamic popup methods keep a map from
 * popup id to the time it was last shown, and use it to decide whether a popup is due again.
 */
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Helpers;

public static class AppStorageHelper
{

    /// <summary>
    /// Reads one keyed value straight from the cache, apart from the State object that the other
    /// helpers edit.
    /// </summary>
    static async Task<string> GetAppDataFromStorage(IPowerSnapApiServices services, AppProperty key)
    {
        var response = await services.AppCache.GetValue(key);
        return response;
    }

    public static async Task<bool> GetCommissionsSavedStatus(IPowerSnapApiServices services)
    {
        var response = await GetAppDataFromStorage(services, AppProperty.CommissionFieldsSaved);
        var status = false;
        // The stored text counts as saved when it contains "true" anywhere; a null value gives
        // false. SetCommissionFieldsSavedTrue writes exactly "true".
        if (response?.Contains("true") == true)
        {
            status = true;
        }
        return status;
    }


    /// <summary>
    /// True when the user has turned biometric sign-in on; otherwise no decision (null).
    /// </summary>
    public static bool? GetBiometrics(IPowerSnapApiServices services)
    {
        // A null UserInfo also yields null, not false.
        return services.AppCache.State.UserInfo?.BiometricEnabled == true ? true : null;
    }

    public static async Task SaveCompanyInfo(IPowerSnapApiServices _services, List<Calculator> calculators, List<DocInfo> documentList)
    {
        // Null arguments are replaced with empty lists, so after this call these two cached lists
        // are never null.
        _services.AppCache.State.CompanyCalculators = calculators ?? new List<Calculator>();
        _services.AppCache.State.CompanyDocList = documentList ?? new List<DocInfo>();
        await _services.AppCache.Save();
    }

    public static async Task SaveCommissionsEmailTemplateData(IPowerSnapApiServices services, List<Commision> commissions, List<EmailTemplate> emailTemplates)
    {
        // Templates are stored only when a cached list already exists and is empty. A null list
        // makes the ?. comparison false, so it stays null, and a non-empty list is kept as it is.
        if (services.AppCache.State.CompanyEmailTemplate?.Count == 0)
        {
            services.AppCache.State.CompanyEmailTemplate = emailTemplates;
        }

        var commissionsSavedStatus = await GetCommissionsSavedStatus(services);

        // Once the commission fields are marked saved, the cached commissions are left alone and
        // only the template change is persisted.
        if (commissionsSavedStatus)
        {
            await services.AppCache.Save();
            return;
        }

        // Find returns null when a name is missing, so the stored list always has three slots in
        // buyer, seller, other order, and any slot may be null.
        var BuyerCommission = commissions.Find(x => x.CommisionName == "BuyerCommission");
        var SellerCommission = commissions.Find(x => x.CommisionName == "SellerCommission");
        var OtherCommission = commissions.Find(x => x.CommisionName == "OtherCommission");
        var CommisionsList = new List<Commision>() { BuyerCommission, SellerCommission, OtherCommission };

        services.AppCache.State.CompanyCommision = CommisionsList;

        await services.AppCache.Save();
    }

    public static async Task SetCommissionFieldsSavedTrue(IPowerSnapApiServices services)
    {
        // Stored as a separate keyed property rather than on State; GetCommissionsSavedStatus
        // reads it back.
        await services.AppCache.Save(AppProperty.CommissionFieldsSaved, "true");
    }

    public static void SaveFloatButtonLocation(IPowerSnapApiServices services, string position)
    {
        services.AppCache.State.FloatingButtonPosition = position;
        services.AppCache.Save();
    }

    public static void SaveEmailValidatedInfo(IPowerSnapApiServices services, string emailValidatedDateTime, bool emailValidated)
    {
        services.AppCache.State.UserInfo.EmailValidated = emailValidated;
        services.AppCache.State.UserInfo.EmailValidatedDateTime = emailValidatedDateTime;
        services.AppCache.Save();
    }

    public static async Task<bool> SetUserInfo(IPowerSnapApiServices services, User userData)
    {
        try
        {
            // The total is computed only when both values are non-null. A value that fails to
            // parse counts as 0, so "3" and "abc" give a total of "3".
            if (userData.BuyerCommissionValue != null && userData.SellersCommissionValue != null)
            {
                double.TryParse(userData.BuyerCommissionValue, out double buyerCommissionValue);
                double.TryParse(userData.SellersCommissionValue, out double sellerCommissionValue);
                userData.TotalCommisionValue = (buyerCommissionValue + sellerCommissionValue).ToString();
            }
            // The three validation timestamps are cleared before this user replaces the cached
            // UserInfo as a whole.
            userData.EmailValidatedDateTime = null;
            userData.PhoneValidatedDateTime = null;
            userData.BiometricEnabledDateTime = null;
            services.AppCache.State.UserInfo = userData;
            await services.AppCache.Save();
            return true;
        }
        catch
        {
            // Any exception, such as a null userData or a failed save, is reported as false
            // instead of being thrown.
            return false;
        }
    }

    /// <summary>
    /// Chooses the next page from cached state. The checks run in order and the first match wins,
    /// and each return sets exactly one of the four flags. When nothing matches, the final page is
    /// chosen. The awaited Task.FromResult calls only wrap values that are already known.
    /// </summary>
    public static async Task<(bool navigatetoWelcomePage, bool isUploaded, bool navigateToCompanyListPage, bool navigateToFinalPage)> GetAllOldAppDataAndSaveToStorage(IPowerSnapApiServices services, ServiceResponse<DeviceUserResponse> response)
    {
        try
        {
            // A cached user with a company code, a device response without a user code, and no
            // recorded source page goes to the welcome page.
            if (!string.IsNullOrWhiteSpace(services.AppCache.State.UserInfo?.CompanyCode) && string.IsNullOrEmpty(response.Data?.UserCode) &&
                string.IsNullOrEmpty(services.AppCache.State.IsNavigatedFrom))
            {
                return await Task.FromResult((true, false, false, false));
            }
            // Coming from the welcome or login page, or having no cached user at all, also leads
            // to the welcome page.
            if (services.AppCache.State.IsNavigatedFrom == "WelcomeLaunchPage" || services.AppCache.State.IsNavigatedFrom == "LoginPage" || services.AppCache.State.UserInfo == null)
            {
                return await Task.FromResult((true, false, false, false));
            }
            if (services.AppCache.State.IsNavigatedFrom == "ProfilePage")
            {
                return await Task.FromResult((false, true, false, false));
            }

            if (services.AppCache.State.IsNavigatedFrom == "CompanyListPage")
            {
                return await Task.FromResult((false, false, true, false));
            }

            return await Task.FromResult((false, false, false, true));
        }
        catch
        {
            // On any exception, the result carries only the cached profile-upload flag, as
            // isUploaded.
            return await Task.FromResult((false, services.AppCache.State.UserInfo.IsProfileDataUploaded, false, false));
        }
    }

    public static async Task<bool> SaveProfileCommissionData(IPowerSnapApiServices services, string buyersCommissionValue, string sellersCommissionValue, string othersCommissionValue)
    {
        try
        {
            // Each value passes through CalculatorDataParser.RemoveSymbol before it is stored. The
            // total is recomputed from the stored buyer and seller values only, so the other
            // commission is not part of it.
            services.AppCache.State.UserInfo.BuyerCommissionValue = CalculatorDataParser.RemoveSymbol(buyersCommissionValue, false);
            services.AppCache.State.UserInfo.OtherCommissionValue = CalculatorDataParser.RemoveSymbol(othersCommissionValue, false);
            services.AppCache.State.UserInfo.SellersCommissionValue = CalculatorDataParser.RemoveSymbol(sellersCommissionValue, false);
            services.AppCache.State.UserInfo.TotalCommisionValue = CalculatorDataParser.UpdateTotalCommission(services.AppCache.State.UserInfo.BuyerCommissionValue, services.AppCache.State.UserInfo.SellersCommissionValue);
            await services.AppCache.Save();
            // Marking the fields saved makes later SaveCommissionsEmailTemplateData calls skip
            // writing CompanyCommision.
            await SetCommissionFieldsSavedTrue(services);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static void SaveCompanyFeature(IPowerSnapApiServices services, CompanyFeature companyFeature)
    {
        services.AppCache.State.CompanyFeature = companyFeature;
        services.AppCache.Save();
    }

    public static async Task SaveCompanyDetails(IPowerSnapApiServices services, List<State> statelist)
    {
        services.AppCache.State.StatesList = statelist;
        await services.AppCache.Save();
    }

    public static void FileTabVisitedDate(IPowerSnapApiServices services, DateTime date)
    {
        services.AppCache.State.FileTabVisitedDate = date;
        services.AppCache.Save();
    }

    public static void SaveFilesTabVisitedBit(IPowerSnapApiServices services, bool filetabvisited)
    {
        services.AppCache.State.IsFilesTabVisited = filetabvisited;
        services.AppCache.Save();
    }

    public static async Task<bool> SaveSelectedFiltervalue(IPowerSnapApiServices services, string selectedFileValue, string selectedDateValue, bool isSharedWIthMeSelected)
    {

        // On first use (both strings null or empty and the shared flag unset), the passed values
        // are ignored. The defaults Open, Past 6 Months and shared-with-me on are stored instead.
        if ((string.IsNullOrEmpty(services.AppCache.State.SelectedFilesValue) && string.IsNullOrEmpty(services.AppCache.State.SelectedDatesValue)) && (services.AppCache.State.IsSharedWithMeSelected is null))
        {
            services.AppCache.State.SelectedFilesValue = "Open";
            services.AppCache.State.SelectedDatesValue = "Past 6 Months";
            services.AppCache.State.IsSharedWithMeSelected = true;
        }
        else
        {
            services.AppCache.State.SelectedFilesValue = selectedFileValue;
            services.AppCache.State.SelectedDatesValue = selectedDateValue;
            // If only the shared flag is unset, it becomes true and the passed
            // isSharedWIthMeSelected is ignored for this call.
            if(services.AppCache.State.IsSharedWithMeSelected is null)
            {
                services.AppCache.State.IsSharedWithMeSelected = true;
            }
            else
            {
                services.AppCache.State.IsSharedWithMeSelected = isSharedWIthMeSelected;
            }
        }

        await services.AppCache.Save();
        return true;
    }

    public static async Task<bool> SaveTeamsSelectedFiltervalue(IPowerSnapApiServices services, string selectedFileValue, string selectedDateValue)
    {

        // Unlike the personal filter, only null triggers the defaults here, not an empty string,
        // and both values must be null.
        if (services.AppCache.State.SelectedTeamMateFilesValue == null && services.AppCache.State.SelectedTeamMateDatesValue == null)
        {
            services.AppCache.State.SelectedTeamMateFilesValue = "Open";
            services.AppCache.State.SelectedTeamMateDatesValue = "Past 6 Months";
        }
        else
        {
            services.AppCache.State.SelectedTeamMateFilesValue = selectedFileValue;
            services.AppCache.State.SelectedTeamMateDatesValue = selectedDateValue;
        }

        await services.AppCache.Save();
        return true;
    }

    public static async Task SaveSelectedStatusFiltervalue(IPowerSnapApiServices services, List<String> selectedStatusValues)
    {
        services.AppCache.State.SelectedStatusValues = selectedStatusValues;
        await services.AppCache.Save();
    }

    public static async Task SaveLoginandBiometricInfo(
        IPowerSnapApiServices services,
        TenantDetails? currentTenantDetails = null,
        bool? isEmailChanged = null,
        bool? isPhoneChanged = null,
        bool? isEmailAuthenticated = null,
        bool? isPhoneAuthenticated = null,
        bool? isBiometricSkipped = null)
    {
        // Each null argument keeps the current cached value, so callers pass only the fields they
        // change. A field cannot be reset to null through this method.
        services.AppCache.State.CurrentTenantDetails = currentTenantDetails ?? services.AppCache.State.CurrentTenantDetails;
        services.AppCache.State.IsEmailChanged = isEmailChanged ?? services.AppCache.State.IsEmailChanged;
        services.AppCache.State.IsPhoneChanged = isPhoneChanged ?? services.AppCache.State.IsPhoneChanged;
        services.AppCache.State.IsEmailAuthenticated = isEmailAuthenticated ?? services.AppCache.State.IsEmailAuthenticated;
        services.AppCache.State.IsPhoneAuthenticated = isPhoneAuthenticated ?? services.AppCache.State.IsPhoneAuthenticated;
        services.AppCache.State.BiometricSkipped = isBiometricSkipped ?? services.AppCache.State.BiometricSkipped;
        await services.AppCache.Save();
    }

    public static async Task SaveAuthInfo(
        IPowerSnapApiServices services,
        AuthInfo? authInfo = null)
    {
        // A null argument keeps the cached AuthInfo. This is the only helper here that persists
        // through SaveToSecureStorage rather than Save.
        services.AppCache.State.AuthInfo = authInfo ?? services.AppCache.State.AuthInfo;
        await services.AppCache.SaveToSecureStorage();
    }

    public static async Task SaveOldPhoneNo(IPowerSnapApiServices services, string mobileNo)
    {
        services.AppCache.State.OldPhoneNo = mobileNo;
        await services.AppCache.Save();
    }

    public static async Task SaveLocationPermission(IPowerSnapApiServices services, string locationPermission)
    {
        services.AppCache.State.LocationPermission = locationPermission;
        await services.AppCache.Save();
    }

    public static void SaveNotificationSettingVisitedDate(IPowerSnapApiServices services, DateTime date)
    {
        services.AppCache.State.NotificationSettingVisitedDate = date;
        services.AppCache.Save();
    }

    public static void SaveNotificationSettingVisitedBit(IPowerSnapApiServices services, bool filetabvisited)
    {
        services.AppCache.State.IsNotificationSettingVisited = filetabvisited;
        services.AppCache.Save();
    }

    public static void SaveMoreTooltipGotItClicked(IPowerSnapApiServices services, bool tooltip)
    {
        services.AppCache.State.MoreTooltipGotItClicked = tooltip;
        services.AppCache.Save();
    }

    public static void StartOrderVisitedDate(IPowerSnapApiServices services, DateTime date)
    {
        services.AppCache.State.StartOrderVisitedDate = date;
        services.AppCache.Save();
    }

    public static void SaveStartOrderVisitedBit(IPowerSnapApiServices services, bool filetabvisited)
    {
        services.AppCache.State.IsStartOrderVisited = filetabvisited;
        services.AppCache.Save();
    }

    public static void SaveStartOrderPosition(IPowerSnapApiServices services, ToolTipModel tooltip)
    {
        services.AppCache.State.StartOrderToolTipModel = tooltip;
        services.AppCache.Save();
    }

    public static void SaveBotMessage(IPowerSnapApiServices services, System.Collections.ObjectModel.ObservableCollection<BotMessageModel> botMessage)
    {
        services.AppCache.State.BotMessages = botMessage;
        services.AppCache.Save();
    }

    public static void SaveAppRatingValue(IPowerSnapApiServices services, bool appRatingClicked)
    {
        services.AppCache.State.IsAppRatingClicked = appRatingClicked;
        services.AppCache.Save();
    }

    public static void SaveSelectedCompany(IPowerSnapApiServices services, string selectedCompanyName)
    {
        services.AppCache.State.SelectedCompanyName = selectedCompanyName;
        services.AppCache.Save();
    }

    public static void SaveStartOrderDatetime(IPowerSnapApiServices services)
    {
        // Appends the current local time, building a history of submissions instead of replacing a
        // single value.
        services.AppCache.State.StartOrderSubmittedDatetime.Add(DateTime.Now);
        services.AppCache.Save();
    }

    public static void SaveAppRatingDateTime(IPowerSnapApiServices services, DateTime dateTime)
    {
        services.AppCache.State.AppRatingModel.AppRatingDateTime = dateTime;
        services.AppCache.Save();
    }

    public static void SaveAppRatingIntervalDays(IPowerSnapApiServices services, int days)
    {
        services.AppCache.State.AppRatingModel.AppRatingIntervalDaysInMin = days;
        services.AppCache.Save();
    }

    public static void SaveAppRatingConfig(IPowerSnapApiServices services, AppRatingConfigDetails appRatingConfigDetail)
    {
        services.AppCache.State.AppRatingConfigDetails = appRatingConfigDetail;
        services.AppCache.Save();
    }

    public static void SaveMelissaToken(IPowerSnapApiServices services, string melissaToken)
    {
        services.AppCache.State.MelissaToken = melissaToken;
        // The request time is recorded in local time together with the token, in the same save.
        services.AppCache.State.MelissaTokenRequestDateTime = DateTime.Now;
        services.AppCache.Save();
    }

    public static void SaveMessageNotificationDefaultSettings(IPowerSnapApiServices services, bool saved)
    {
        services.AppCache.State.MessageNotificationDefaultSettingsSaved = saved;
        services.AppCache.Save();
    }

    /// <summary>
    /// Being async void, this gives callers no task to await. The field is set before the first
    /// await, but Save may finish later.
    /// </summary>
    public static async void SavePhoneAuthenticatedStatus(IPowerSnapApiServices services, bool saved)
    {
        services.AppCache.State.IsPhoneNumberAuthorized = saved;
        await services.AppCache.Save();
    }

    public static void ClearQuoteCache(IPowerSnapApiServices services)
    {
        // Empties the cached list in place rather than assigning a new one.
        services.AppCache.State.QuoteList.Clear();
        services.AppCache.Save();
    }

    public static void SaveAuthenticationDate(IPowerSnapApiServices services, DateTime date)
    {
        services.AppCache.State.UserAuthenticatedDate = date;
        services.AppCache.Save();
    }

    public static async Task SaveDynamicPopupVisitedDateTime(IPowerSnapApiServices services, int popupId)
    {
        // Created lazily, so after any of the popup methods runs the map is never null.
        services.AppCache.State.DynamicPopupDateTime ??= new Dictionary<int, DateTime>();
        // Removing and then adding replaces any earlier time with now; the out value is not used.
        if (services.AppCache.State.DynamicPopupDateTime.TryGetValue(popupId, out var visitedDateTime))
        {
            services.AppCache.State.DynamicPopupDateTime.Remove(popupId);
        }
        services.AppCache.State.DynamicPopupDateTime.Add(popupId, DateTime.Now);

        await services.AppCache.Save();
    }

    public static async Task DeleteIrRelevantDynamicPopupVisitedDateTime(IPowerSnapApiServices services, List<int> popupIdList)
    {
        services.AppCache.State.DynamicPopupDateTime ??= new Dictionary<int, DateTime>();

        // A null or empty id list clears every entry. With null, the loop below then runs over an
        // empty map, so its lambda is never called.
        if (popupIdList == null || popupIdList.Count == 0)
        {
            services.AppCache.State.DynamicPopupDateTime.Clear();
        }

        // Enumerable.Reverse buffers the entries before yielding them, so removing keys inside the
        // loop does not break enumeration. For example, a map with ids 1, 2 and 3 and a list of
        // [2] keeps only id 2.
        foreach (var visitedDateTime in services.AppCache.State.DynamicPopupDateTime.Reverse())
        {
            if (!popupIdList.Any(x => x == visitedDateTime.Key))
            {
                services.AppCache.State.DynamicPopupDateTime.Remove(visitedDateTime.Key);
            }
        }

        await services.AppCache.Save();
    }

    /// <summary>
    /// Decides whether a popup may show. A popup never seen gives true. An interval of -1 means it
    /// is shown once only. Otherwise it gives true once at least occurenceInterval hours have
    /// passed: shown 25 hours ago with an interval of 24 gives true, while 23 hours ago gives
    /// false.
    /// </summary>
    public static Task<bool> FindDynamicPopupOccurence(IPowerSnapApiServices services, int popupId, int occurenceInterval)
    {
        services.AppCache.State.DynamicPopupDateTime ??= new Dictionary<int, DateTime>();
        if (services.AppCache.State.DynamicPopupDateTime.TryGetValue(popupId, out var visitedDateTime))
        {
            if (occurenceInterval == -1)
            {
                return Task.FromResult(false);
            }
            else if ((DateTime.Now - visitedDateTime).TotalHours >= occurenceInterval)
            {
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }
        return Task.FromResult(true);
    }
}
