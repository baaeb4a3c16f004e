/*
 * Handles the dashboard's Teams invite actions and loads the file cards shown in the files tab.
 * Each invite handler sends the selected invite's InvitationId, together with the cached access
 * token, tenant type, device values and user info, to a service. The response's Data tuple carries
 * a success payload in Item1 and an error payload in Item2, and ErrorMessage is set on transport
 * or token failure. On success the handler marks SelectedPendingInvite, closes the top popup and
 * calls ShowTeamsAccessCodePopup. GetFiles sends SharedFilesListRequest, which a successful code
 * verification can fill, keeps the sorted result in FileList and shows it in CollectionList one
 * page at a time, and LoadMoreCollectionItems adds later pages.
 */
namespace PowerSnap.ViewModels;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using MoreLinq;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;

public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
{
    /// <summary>
    /// The response is checked in this order: Item1, then Item2, then a "TokenExpired"
    /// ErrorMessage, then any other ErrorMessage. If Item1 is present but its Status is not exactly
    /// "Success", nothing visible happens. Exceptions are only logged, so the user gets no message.
    /// </summary>
    private async Task TeamsVerifyCodeTapped(string accessCode)
    {
        try
        {
            var response = await _services.OtpService.TeamsVerifyOtp(accessCode, SelectedPendingInvite.InvitationId.ToString(), _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

            if (response.Data.Item1 != null)
            {
                if (response.Data.Item1.Status.Equals("Success"))
                {
                    SelectedPendingInvite.InviteShown = true;
                    // When the verification returns no FilesSharedInfo, SharedFilesListRequest
                    // keeps its previous value, and the next GetFiles call still sends that value.
                    if (response.Data.Item1.FilesSharedInfo != null)
                    {
                        SharedFilesListRequest = new List<FilesSharedInfo>();
                        SharedFilesListRequest = response.Data.Item1.FilesSharedInfo;
                    }

                    // The popup is closed before ShowTeamsAccessCodePopup runs, so that method
                    // sees InviteShown already set on the selected invite.
                    await AppPopupInputService.CloseLastPopup();
                    await ShowTeamsAccessCodePopup();
                }
            }
            else if (response.Data.Item2 != null)
            {
                // An error payload is shown in the popup's alert label and the popup is not
                // closed, so the user can enter the code again.
                TeamsVerifyAccessAlertLabel = response.Data.Item2.ErrorDescription;
                TeamsVerifyAccessAlertLabelVisible = true;
            }
            else if (response.ErrorMessage != null && response.ErrorMessage.Equals("TokenExpired"))
            {
                // On an expired token, stored login and biometric info is saved with null values
                // and false flags before FilesTabTapped runs again. The same pair of calls appears
                // in every handler in this file.
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                await FilesTabTapped();
            }
            else if (response.ErrorMessage != null)
            {
                await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null, true);
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Passes true as the second argument to TeamsSendOtp. The success payload is never read, so a
    /// successful resend changes nothing on screen. Only Item2 or ErrorMessage produce feedback.
    /// </summary>
    private async Task TeamsResendCodeTapped()
    {
        try
        {
            var response = await _services.OtpService.TeamsSendOtp(SelectedPendingInvite.InvitationId.ToString(), true, _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

            if (response.Data.Item2 != null)
            {
                TeamsVerifyAccessAlertLabel = response.Data.Item2.ErrorDescription;
                TeamsVerifyAccessAlertLabelVisible = true;
            }
            else if (response.ErrorMessage != null)
            {
                if (response.ErrorMessage.Equals("TokenExpired"))
                {
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                    await FilesTabTapped();
                }
                else
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null, true);
                }
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    /// <summary>
    /// Sends the "Postponed" action. Success is handled the same way as a verified code, but
    /// without reading shared files. An Item2 error payload is not shown here; only ErrorMessage is
    /// reported.
    /// </summary>
    private async Task TeamsAskTomorrowTapped()
    {
        try
        {
            var response = await _services.TeamsService.TeamsInviteeAction(SelectedPendingInvite.InvitationId.ToString(), "Postponed", _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

            if (response.Data.Item1 != null)
            {
                if (response.Data.Item1.Status.Equals("Success"))
                {
                    SelectedPendingInvite.InviteShown = true;
                    await AppPopupInputService.CloseLastPopup();
                    await ShowTeamsAccessCodePopup();
                }
            }
            else
            {
                if (response.ErrorMessage != null)
                {
                    if (response.ErrorMessage.Equals("TokenExpired"))
                    {
                        await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                        await FilesTabTapped();
                    }
                    else
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null, true);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    private async Task TeamsDeclineInviteTapped()
    {
        try
        {
            // Asks for confirmation first. A null result, from a dismissed popup, or "No" returns
            // before any server call is made.
            var result = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert", "Do you want to decline invite?", "Yes", "No", false, "", "", "");

            if (result == null || result.Equals("No"))
            {
                return;
            }

            // Sends the "Declined" action and handles the result the same way as the postpone
            // handler.
            var response = await _services.TeamsService.TeamsInviteeAction(SelectedPendingInvite.InvitationId.ToString(), "Declined", _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

            if (response.Data.Item1 != null)
            {
                if (response.Data.Item1.Status.Equals("Success"))
                {
                    SelectedPendingInvite.InviteShown = true;
                    await AppPopupInputService.CloseLastPopup();
                    await ShowTeamsAccessCodePopup();
                }
            }
            else
            {
                if (response.ErrorMessage != null)
                {
                    if (response.ErrorMessage.Equals("TokenExpired"))
                    {
                        await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                        await FilesTabTapped();
                    }
                    else
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null, true);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Unlike the other invite handlers, which only log, this one reports exceptions
            // through HandleUIError.
            HandleUIError(ex, true, ViewModelError.ErrorAction.ReportUi);
        }
    }

    /// <summary>
    /// Makes no server call. It sets InviteClosed rather than InviteShown, then moves on to the
    /// popup in the same way as a completed action.
    /// </summary>
    private async Task TeamsCancelButtonTapped()
    {
        SelectedPendingInvite.InviteClosed = true;
        await AppPopupInputService.CloseLastPopup();
        await ShowTeamsAccessCodePopup();
    }

    private async Task GetFiles()
    {
        try
        {
            // Device info is written into the cached UserInfo first because that same UserInfo
            // object is sent with the request.
            _services.AppCache.State.UserInfo.DeviceInfo = new DeviceInformation()
            {
                DeviceDensity = App.DeviceDensity,
                DeviceType = App.DeviceType,
            };

            var response = await _services.FileService.GetCombinedFiles(_services.AppCache.State.SelectedFilesValue, _services.AppCache.State.SelectedDatesValue, _services.AppCache.State.IsSharedWithMeSelected.Value, _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, _services.AppCache.State.UserInfo, SharedFilesListRequest);
            if (response.Data.Item1 != null)
            {
                var filecardlist = response.Data.Item1;

                // FileList holds the whole sorted list and CollectionList holds only the pages
                // loaded so far.
                FileList = SortByStatus(filecardlist);
                // The badge is updated from the unsorted server list, which can hold records that
                // SortByStatus leaves out.
                UpdateFileListBadge(filecardlist, null);

                // Shows the first page. For example, with collectionsize 20 and 45 sorted cards,
                // 20 cards are shown.
                CollectionList = new ObservableCollection<FileCardListResponse>((FileList.Take(collectionsize)).ToList());

                await Task.Delay(10);
                IsCollectionViewVisible = true;
                await Task.Delay(10);
                // Resets the counter so that AutomationIds start at "0" for the new list.
                // LoadMoreCollectionItems continues from this counter, so a second page of 20
                // cards gets "20" to "39".
                CollectionListCount = 0;

                if (CollectionList.Count > 0)
                {
                    CollectionList.ForEach((item) =>
                    {
                        item.AutomationId = CollectionListCount.ToString();
                        CollectionListCount++;
                    });
                }

                SwitchToFilesTab();
                TrackEventDetails("files_tab", "Redirected to file card page", null, null);
            }
            else
            {
                if (response.Data.Item2 != null)
                {
                    // "System Exception" goes to the error service. "ERR_001" shows sample cards
                    // from local storage together with the error text, and hides the real
                    // collection view. Any other code is only tracked.
                    if (response.Data.Item2.ErrorCode == "System Exception")
                    {
                        AppErrorService.AddError(response.Data.Item2.ErrorDescription, default(ViewModelError.ErrorAction), ViewModelError.ErrorSeverity.Moderate);
                    }
                    else if (response.Data.Item2.ErrorCode == "ERR_001")
                    {
                        FileError = response.Data.Item2.ErrorDescription;
                        CollectionList = GetSampleFileCardFromLocal();
                        IsCollectionViewVisible = false;
                        SwitchToFilesTab();
                    }

                    TrackEventDetails("files_tab", response.Data.Item2.ErrorDescription, null, null);
                }
                else
                {
                    // invalid token
                    if (response.ErrorMessage != null && response.ErrorMessage == "TokenExpired")
                    {
                        await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                        await FilesTabTapped();
                    }
                    else
                    {
                        // Any other failure is reported through the error service with the
                        // files_tab context.
                        AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ReportUi, ViewModelError.ErrorSeverity.Moderate, "files_tab");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex, true, ViewModelError.ErrorAction.ReportUi);
        }
    }

    /// <summary>
    /// Runs the biometric prompt and, if it succeeds, tries to get a new access token with the
    /// stored refresh token. Only a non-empty new token leads to the early return. A failed
    /// biometric check or a failed refresh falls through to the login confirmation page, which is
    /// opened on the main thread.
    /// </summary>
    private async Task RefreshTokenUsingBiometric()
    {
        var isAuthenticated = await BiometricHelper.GetBiometricAuthResult();
        if (isAuthenticated)
        {
            // Default settings are inserted only when CheckNotificationRegisterToken returns true,
            // and this happens before the token refresh.
            if (CheckNotificationRegisterToken())
            {
                await CheckAndInsertDefaultSettings();
            }

            TrackEventDetails("biometric_success", "Biometric Success", "user_id", _services.AppCache.State.UserInfo.UserId);
            var refreshTokenResponse = await _services.LoginService.RefreshAccessToken(_services.AppCache.State.CurrentTenantDetails, _services.AppCache.State.AuthInfo.RefreshToken);
            if (!string.IsNullOrEmpty(refreshTokenResponse.Data.Item1))
            {
                var authInfo = _services.AppCache.State.AuthInfo;
                authInfo.AccessToken = refreshTokenResponse.Data.Item1;
                TrackEventDetails("refresh_token_success", "Refresh token success", "user_id", _services.AppCache.State.UserInfo.UserId);
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, true, true);
                // Login and biometric flags are saved as true before the updated AuthInfo is
                // saved. Tab navigation follows both saves.
                await AppStorageHelper.SaveAuthInfo(_services, authInfo);
                await NavigateToSpecificTab();
                // When CompanyFeature is Hide, only quotes are shown. Any other value fetches
                // pending Teams invites.
                if (_services.AppCache.State.CompanyFeature != CompanyFeature.Hide)
                {
                    await GetTeamsPendingInvite();
                }
                else
                {
                    ShowQuotesOnly();
                }

                return;
            }
            else
            {
                // The seventh argument is false after a refresh failure but true after a biometric
                // failure.
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, false);
                TrackEventDetails("refresh_token_failure", "Refresh token failure", "user_id", _services.AppCache.State.UserInfo.UserId);
            }
        }
        else
        {
            await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, null, null, true);
            TrackEventDetails("biometric_failed", "Biometric Failure", "user_id", _services.AppCache.State.UserInfo.UserId);

            // With the Static feature, a biometric failure shows the static files view in place of
            // the files view.
            if (_services.AppCache.State.CompanyFeature == CompanyFeature.Static)
            {
                IsStaticFilesVisible = true;
                IsFilesViewVisible = false;
            }
        }

        await ThreadingHelpers.InvokeOnMainThreadAsync(NavigateToLoginConfirmationPage);
    }

    /// <summary>
    /// Show sets IsRightTab and Static clears it and hides the static files view. With Hide,
    /// IsRightTab keeps its current value.
    /// </summary>
    private void SwitchToFilesTab()
    {
        IsFilesViewVisible = true;
        IsQuotesVisible = false;

        if (_services.AppCache.State.CompanyFeature == CompanyFeature.Show)
        {
            IsRightTab = true;
        }
        else if (_services.AppCache.State.CompanyFeature == CompanyFeature.Static)
        {
            IsStaticFilesVisible = false;
            IsRightTab = false;
        }
    }

    /// <summary>
    /// Works synchronously and returns a completed task. CollectionList.Count is used as the offset
    /// into FileList. For example, with 45 cards, 40 loaded and collectionsize 20, the 5 remaining
    /// cards are added, with AutomationIds continuing from CollectionListCount. Once everything is
    /// loaded, Skip yields nothing and no card is added.
    /// </summary>
    private Task LoadMoreCollectionItems()
    {
        try
        {
            var currentCollectionCount = 0;
            List<FileCardListResponse> newcollection = null;
            currentCollectionCount = CollectionList.Count;

            newcollection = new List<FileCardListResponse>((FileList.Skip(currentCollectionCount).Take(collectionsize)).ToList());

            foreach (var item in newcollection)
            {
                CollectionList.Add(item);
                item.AutomationId = CollectionListCount.ToString();
                CollectionListCount++;
            }
        }
        catch (Exception ex)
        {
            HandleUIError(ex, true, ViewModelError.ErrorAction.ReportUi);
        }

        return Task.CompletedTask;
    }

    private async Task ExecuteRefreshCollectionCommand()
    {
        // IsRefreshing is cleared only after the reload has finished.
        await FilesTabTapped();
        IsRefreshing = false;
    }

    /// <summary>
    /// Groups cards into three bands: Open or Pending, then Closed or Completed, then Cancelled,
    /// Expired or Declined. Where keeps server order within each band. Status matching is exact and
    /// case-sensitive, and any other status is dropped. For example, [Closed A, Open B, Expired C,
    /// Pending D, Draft E] becomes B, D, A, C, and E is dropped.
    /// </summary>
    private static ObservableCollection<FileCardListResponse> SortByStatus(List<FileCardListResponse> filecardlsit)
    {
        List<FileCardListResponse> primary = new List<FileCardListResponse>();
        List<FileCardListResponse> secondary = new List<FileCardListResponse>();
        List<FileCardListResponse> third = new List<FileCardListResponse>();

        if (filecardlsit.Exists(x => x.OrdStatus == "Open" || x.OrdStatus == "Pending"))
        {
            primary = filecardlsit.Where(x => x.OrdStatus == "Open" || x.OrdStatus == "Pending").ToList();
        }

        if (filecardlsit.Exists(x => x.OrdStatus == "Closed" || x.OrdStatus == "Completed"))
        {
            secondary = filecardlsit.Where(x => x.OrdStatus == "Closed" || x.OrdStatus == "Completed").ToList();
        }

        if (filecardlsit.Exists(x => x.OrdStatus == "Cancelled" || x.OrdStatus == "Expired" || x.OrdStatus == "Declined"))
        {
            third = filecardlsit.Where(x => x.OrdStatus == "Cancelled" || x.OrdStatus == "Expired" || x.OrdStatus == "Declined").ToList();
        }

        ObservableCollection<FileCardListResponse> sortedcollection = new ObservableCollection<FileCardListResponse>(primary.Concat(secondary).Concat(third));

        return sortedcollection;
    }

    private async Task QuotesTabTapped()
    {
        // The file tab count is fetched before the view switches to quotes.
        await GetFileTabCount();
        IsQuotesVisible = true;
        IsRightTab = false;
        IsSampleQuoteVisible = true;
        IsSampleQuoteCardVisible = false;
        // Sends Hide as an Enum message under the "ShowOrHideActionButton" token, so only
        // recipients registered with that token receive it.
        WeakReferenceMessenger.Default.Send<Enum, string>(CompanyFeature.Hide, "ShowOrHideActionButton");
    }

    private async Task LoginButtonTapped()
    {
        // Clears IsNavigateToLogin, then reloads through the same path as tapping the files tab.
        IsNavigateToLogin = false;
        await FilesTabTapped();
    }
}
