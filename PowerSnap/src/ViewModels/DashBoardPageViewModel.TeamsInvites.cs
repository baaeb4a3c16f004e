/*
 * Fetches the dashboard data for the cached filter state and branches on the service's reply:
 * shared-with-me handling, a run of access-code popups for pending Teams invites, or a file card
 * list bound to the collection view. GetTeamsPendingInvite picks the branch by checking whether
 * the raw JSON payload contains "PendingInvites". ShowTeamsAccessCodePopup walks
 * TeamsPendingInviteList, rebuilding the popup commands through RefreshAccessPopUpCommands,
 * sending an OTP and opening the verify popup for each invite not yet closed or shown. When no
 * invite qualifies, it rebuilds the dashboard commands and loads files instead. Exceptions in both
 * methods are logged, not rethrown.
 */
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;

using System.Text.Json;
using Renvetor.ElneLia.Mobile.Models.Models;

using PowerSnap.Helpers;
using PowerSnap.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Microsoft.Maui.Layouts;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using Renvetor.ElneLia.Mobile.Models;
using Microsoft.Maui.ApplicationModel.Communication;
using System.Diagnostics.Contracts;
using Microsoft.Maui.Controls.Shapes;
using MoreLinq;

namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        #region GetTeamsPendingInvite

        private async Task GetTeamsPendingInvite()
        {
            try
            {

                // Device details go on the cached UserInfo first because that same object is
                // passed as the user argument of the request below.
                _services.AppCache.State.UserInfo.DeviceInfo = new Renvetor.ElneLia.Mobile.Models.DeviceInformation()
                {
                    DeviceDensity = App.DeviceDensity,
                    DeviceType = App.DeviceType
                };
                // The bool cast throws if the shared-with-me flag holds no value, and that
                // exception ends in the catch block.
                var response = await _services.TeamsService.GetTeamsPendingInviteList(_services.AppCache.State.SelectedFilesValue,
                                                                                          _services.AppCache.State.SelectedDatesValue,
                                                                                          (bool)_services.AppCache.State.IsSharedWithMeSelected,
                                                                                              _services.AppCache.State.AuthInfo.AccessToken,
                                                                                              _services.AppCache.State.CurrentTenantDetails.TenantType,
                                                                                              user: _services.AppCache.State.UserInfo);

                // Item1 carries the success payload and Item2 the error details; a reply with
                // neither falls through to the ErrorMessage checks.
                if (response.Data.Item1 != null)
                {
                    if ((bool)_services.AppCache.State.IsSharedWithMeSelected)
                    {
                        await HandleInvitesSharedWithMe(response);

                    }
                    else if (response.Data.Item1.ToString().Contains("PendingInvites"))
                    {
                        TeamsPendingInviteList = new List<TeamsPendingInvite>();
                        // The branch was chosen by a plain text search of the payload, so here it
                        // is read as a pending-invite body and its PendingInvites replace the list
                        // before the popups start.
                        TeamsPendingInviteList = JsonSerializer.Deserialize<ResponseInfo<TeamsPendingInviteList>>(response.Data.Item1.ToString()).Message.Body.PendingInvites;
                        await ShowTeamsAccessCodePopup();
                    }
                    else
                    {
                        // Any other success payload is read as a file card list.
                        var fileResponse = JsonSerializer.Deserialize<ResponseInfo<List<FileCardListResponse>>>(response.Data.Item1.ToString()).Message.Body;
                        FileList = SortByStatus(fileResponse);
                        UpdateFileListBadge(fileResponse);
                        // Only the first collectionsize cards are bound, e.g. with collectionsize
                        // 10 and 25 files the view starts with 10.
                        CollectionList = new ObservableCollection<FileCardListResponse>(FileList.Take(collectionsize).ToList());
                        await Task.Delay(10);
                        IsCollectionViewVisible = true;
                        await Task.Delay(10);
                        CollectionListCount = 0;
                        // AutomationIds are numbered from the reset counter, so three cards get
                        // "0", "1" and "2" and CollectionListCount ends at 3.
                        CollectionList.ForEach(item => item.AutomationId = (CollectionListCount++).ToString());
                        SwitchToFilesTab();

                        TrackEventDetails("files_tab", "Redirected to file card page");
                    }

                }
                else if (response.Data.Item2 != null)
                {
                    // Only ERR_001 swaps in local sample cards, hides the collection view and
                    // shows the files tab; every error description is tracked below regardless of
                    // code.
                    if (response.Data.Item2.ErrorCode == "ERR_001")
                    {
                        FileError = response.Data.Item2.ErrorDescription;
                        CollectionList = GetSampleFileCardFromLocal();
                        IsCollectionViewVisible = false;
                        SwitchToFilesTab();
                    }
                    TrackEventDetails("files_tab", response.Data.Item2.ErrorDescription);
                }
                else if (response.ErrorMessage == "TokenExpired")
                {
                    // An expired token clears the stored login details before FilesTabTapped runs
                    // again; the call here passes false as the last flag, the OTP path passes
                    // true.
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);

                    await FilesTabTapped();
                }
                else
                {
                    // Any other failure only shows the service's message in an alert.
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null);
                }
            }
            catch (Exception Ex)
            {
                AppLogger.LogException(Ex);
            }
        }

        private async Task ShowTeamsAccessCodePopup()
        {
            try
            {
                // Stays true when every invite is closed or already shown, and also when the list
                // is empty.
                var noInviteLeft = true;
                foreach (var item in TeamsPendingInviteList)
                {
                    //Check if Invite is not Closed since last time and Not shown in current login session
                    if (!item.InviteClosed && !item.InviteShown)
                    {
                        // The verify, resend, ask-tomorrow, decline and cancel commands are
                        // rebuilt before each popup.
                        RefreshAccessPopUpCommands();
                        noInviteLeft = false;
                        SelectedPendingInvite = new TeamsPendingInvite();
                        // The popup's command handlers work on SelectedPendingInvite, so it must
                        // point at this invite before the popup opens.
                        SelectedPendingInvite = item;
                        // The OTP request takes the invitation id as a string together with the
                        // token, tenant type and device values.
                        var response = await _services.OtpService.TeamsSendOtp(item.InvitationId.ToString(), false, _services.AppCache.State.AuthInfo.AccessToken,_services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

                        if (response.Data.Item1 != null)
                        {
                            // On success the alert label is hidden; on an error it shows the
                            // description, and the verify popup opens in both cases.
                            TeamsVerifyAccessAlertLabelVisible = false;
                            await AppPopupInputService.ShowVerifyTeamsInvitePopup(item);
                        }
                        else if (response.Data.Item2 != null)
                        {
                            TeamsVerifyAccessAlertLabel = response.Data.Item2.ErrorDescription;
                            TeamsVerifyAccessAlertLabelVisible = true;

                            await AppPopupInputService.ShowVerifyTeamsInvitePopup(item);
                        }
                        else if (response.ErrorMessage != null && response.ErrorMessage.Equals("TokenExpired"))
                        {
                            await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, true);

                            await FilesTabTapped();
                        }
                        else
                        {
                            await AppPopupInputService.ShowMessageOkAlertPopup("Alert", response.ErrorMessage, "OK", null);
                        }
                    }
                }

                // With no invite left to show, the normal dashboard commands replace whatever the
                // popup flow had set.
                if (noInviteLeft)
                {
                    RightButtonClickCommand =
                        new CustomDelegateTimerCommand(async () => await FilesTabTapped(), () => true, () => IsQuotesVisible);
                    FilterTappedCommand =
                        new CustomDelegateTimerCommand(async () => await ShowFilter(), () => !IsRefreshing);
                    FilterFilesTappedCommand =
                        new CustomDelegateTimerCommand<string>(async item => await FilterFilesTapped(item), item => true);
                    FilterDatesTappedCommand =
                        new CustomDelegateTimerCommand<string>(async item => await FilterDatesTapped(item), item => true);
                    FilterSharedTappedCommand =
                        new CustomDelegateTimerCommand<string>(async item => await FilterSharedTapped(item), item => true);

                    AppSpinner.ShowLoading(false);

                    // Every invite's InviteClosed is reset to false before the files load.
                    TeamsPendingInviteList.ForEach(x => x.InviteClosed = false);

                    // GetFiles runs between showing and hiding the loading spinner.
                    await GetFiles();

                    AppSpinner.HideLoading();
                }

            }
            catch (Exception Ex)
            {
                AppLogger.LogException(Ex);
            }
        }

        /// <summary>
        /// Creates new command instances each time, so every popup gets commands bound to the
        /// current handlers.
        /// </summary>
        private void RefreshAccessPopUpCommands()
        {
            TeamsVerifyCodeTappedCommand = new CustomDelegateTimerCommand<string>(async item => await TeamsVerifyCodeTapped(item), item => true);
            TeamsResendCodeTappedCommand = new CustomDelegateTimerCommand(async () => await TeamsResendCodeTapped(), () => true);
            TeamsAskTomorrowTappedCommand = new CustomDelegateTimerCommand(async () => await TeamsAskTomorrowTapped(), () => true);
            TeamsDeclineInviteTappedCommand = new CustomDelegateTimerCommand(async () => await TeamsDeclineInviteTapped(), () => true);
            TeamsCancelButtonTappedCommand = new CustomDelegateTimerCommand(async () => await TeamsCancelButtonTapped(), () => true);
        }
        #endregion
    }
}
