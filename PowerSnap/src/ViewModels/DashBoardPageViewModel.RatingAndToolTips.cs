/*
 * Runs the dashboard's work each time shell navigation comes back to it, and handles its
 * file-card, more-menu and floating-action taps. OnShellNavigatingOut is the hub. It publishes a
 * deep-link refresh and sets control visibility from the URI left in AppSpinner.CurrentUri. Then,
 * in a fixed order, it runs the rating prompt, the default notification settings and three
 * tooltips, each gated by timestamps and flags kept in _services.AppCache.State. The static
 * App.Type selects the tab that NavigateToProgress opens on FileCardOutputPage and is cleared once
 * that navigation is done. Many steps read or write the shared cache state, so their order
 * matters.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Plugin.StoreReview;
using PowerSnap.Helpers;
using PowerSnap.Messages;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels;

public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
{
    /// <summary>
    /// Sets the visibility of controls on the dashboard page based on the current URI and company feature.
    /// </summary>
    /// <param name="_currentUriStr">The current URI string.</param>
    /// <returns>A Task representing the asynchronous operation.</returns>
    private async Task SetDashboardControlsVisibility(string _currentUriStr)
    {
        // The collection view is hidden in just one case: the URI is non-empty, does not contain
        // "filecardoutputpage" (case-sensitive), and the first item is a sample file card. An
        // empty URI, a null or empty list, or a real first card keeps it visible. For example,
        // returning from "settingspage" with CollectionList[0].SampleFileCard true hides it.
        if (!string.IsNullOrEmpty(_currentUriStr) && !(_currentUriStr.Contains("filecardoutputpage")) && (CollectionList != null) && (CollectionList.Count > 0) && (CollectionList[0].SampleFileCard))
        {
            IsCollectionViewVisible = false;
        }
        else
        {
            IsCollectionViewVisible = true;
        }

        // Only the QuotePro feature gets the transparent background, the tab count, hidden tabs
        // and quotes, and the pending-invite check.
        if (_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentQuotePro)
        {
            // This writes into the application-wide resource dictionary, so the change is not
            // limited to this page.
            Application.Current.Resources["WhiteBackground"] = Colors.Transparent;
            // Signed-out users get the static file list instead of the live one. The signed-in
            // branch turns on the live view but leaves IsStaticFilesVisible as it was.
            if (AuthManager.GetAuthState() != AuthState.Authenticated)
            {
                IsStaticFilesVisible = true;
                IsFilesViewVisible = false;
            }
            else
            {
                IsFilesViewVisible = true;
            }

            IsTabCountVisible = true;
            IsTabVisible = false;
            IsQuotesVisible = false;

            await GetFileTabCount();
            if ((AuthManager.GetAuthState() == AuthState.Authenticated) && (!string.IsNullOrEmpty(_currentUriStr)) && (!_currentUriStr.ToLower().Contains("loginconfirmationpage")) && (!_currentUriStr.ToLower().Contains("filecardoutputpage")) && (IsCollectionViewVisible == true))
            {
                await GetTeamsPendingInvite();
            }
        }

        // With this step, IsStaticFilesVisible can stay true only under the QuotePro feature.
        if (_services.AppCache.State.CompanyFeature != CompanyFeature.ELLETECAgentQuotePro)
        {
            IsStaticFilesVisible = false;            
        }

        if (!string.IsNullOrEmpty(_currentUriStr))
        {
            // Coming back from any URI containing "auth" or "companylistpage" refreshes the tab
            // count for every feature. Under QuotePro this is a second refresh in the same call.
            if (_currentUriStr.Contains("auth") || _currentUriStr.Contains("companylistpage"))
            {
                await GetFileTabCount();
            }

        }
    }

    /// <summary>
    /// Saves the user ID and app rating date/time.
    /// </summary>
    /// <param name="_currentUriStr">The current URI string.</param>
    private async void SaveUserIdAndAppRatingDateTime(string _currentUriStr)
    {
        // Coming back from anywhere but the sample quote output page shows the sample quote entry
        // and hides its card. An empty URI leaves both flags unchanged.
        if (!string.IsNullOrEmpty(_currentUriStr) && !(_currentUriStr.Contains("samplequoteoutputpage")))
        {
            IsSampleQuoteVisible = true;
            IsSampleQuoteCardVisible = false;
        }

        // The method is async void, so OnShellNavigatingOut does not wait for it. The logger user
        // id is set whenever App.UserIdSaved is false, and this method does not set that flag.
        if (!App.UserIdSaved)
        {
            AppLogger.SetUserId(_services.AppCache.State?.UserInfo?.UserId);
        }

        // The rating model is created only once per cached state. The first-survey interval and
        // the start time are stored only when the config carries AppRatingConfig. Otherwise the
        // model keeps its defaults and no date is saved.
        if (_services.AppCache.State.AppRatingModel == null)
        {
            _services.AppCache.State.AppRatingModel = new Renvetor.ElneLia.Mobile.Models.Models.AppRatingModel();
            if ((await GetAppRatingConfigDetail()).AppRatingConfig != null)
            {
                _services.AppCache.State.AppRatingModel.AppRatingIntervalDaysInMin = (await GetAppRatingConfigDetail()).AppRatingConfig.FirstSurvey;
                AppStorageHelper.SaveAppRatingDateTime(_services, System.DateTime.Now);
            }

        }
    }

    /// <summary>
    /// Shows the "Do you like PowerSnap?" popup.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task ShowDoYouLikePowerSnapPopup()
    {
        // The prompt needs a positive app score, enabled feedback, and no earlier rating click. A
        // missing AppScore or a score of zero or less ends the call here.
        if ((await GetAppRatingConfigDetail()).AppScore == null || ((await GetAppRatingConfigDetail()).AppScore?.Score <= 0))
        {
            return;
        }

        if ((await GetAppRatingConfigDetail()).AppFeedbackConfig.FeedbackEnabled == false)
        {
            return;
        }

        if (_services.AppCache.State.IsAppRatingClicked)
        {
            return;
        }

        // Elapsed minutes run from the score's CreatedDate to the Eastern time given by
        // GetEstDateTime. For example, with ReviewPopupInterval 1440 and a score created 1000
        // minutes ago, 1000 <= 1440 returns. At 1500 minutes, a Score of 8 against a
        // MinWootricScore of 7 passes.
        var eSTTime = GetEstDateTime();
        double totalMinutesForParticularWootricscore = (eSTTime - Convert.ToDateTime((await GetAppRatingConfigDetail()).AppScore.CreatedDate)).TotalMinutes;
        if (totalMinutesForParticularWootricscore <= (await GetAppRatingConfigDetail()).AppFeedbackConfig.ReviewPopupInterval || (await GetAppRatingConfigDetail()).AppScore.Score < (await GetAppRatingConfigDetail()).AppFeedbackConfig.MinWootricScore)
        {
            return;
        }

        // After five seconds the dashboard must still be the current view model. If the user left
        // during the wait, nothing is shown and the rating value is not saved, so the prompt can
        // come back on a later visit.
        await Task.Delay(Convert.ToInt32(5000));
        if (!CurrentViewModelType.FullName.Contains("DashBoardPageViewModel"))
        {
            return;
        }

        TrackEventDetails("DoyouLikePowerSnap_Show", "Do you like PowerSnap!?", "user_id", _services.AppCache.State.UserInfo.UserId);
        var result = await AppPopupInputService.ShowMessageOkCancelAlertPopupWoTitle("Do you like PowerSnap!?", "No", "Yes");
        if (result == null)
        {
            return;
        }

        // "Yes" waits another five seconds and then asks for a store review. "No" opens
        // SendUsFeedbackPage on the main thread.
        if (result.Equals("Yes"))
        {
            await Task.Delay(Convert.ToInt32(5000));
            TrackEventDetails("DoyouLikeYesResponse", "Yes,ShowInAppReview popup", "user_id", _services.AppCache.State.UserInfo.UserId);
            await ShowInAppReview();
        }
        else if (result.Equals("No"))
        {
            TrackEventDetails("DoyouLikeNoResponse", "No,Navigate to SendUsFeedbackPage", "user_id", _services.AppCache.State.UserInfo.UserId);

            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.NavigateToAsync("SendUsFeedbackPage");
            });
        }

        // This is reached for every non-null result, so the outcome is stored for Yes, No or any
        // other returned string.
        AppStorageHelper.SaveAppRatingValue(_services, true);
    }

    /// <summary>
    /// Shows the in-app review popup.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task ShowInAppReview()
    {
        // Any failure in the store review request is only logged, so the rest of
        // OnShellNavigatingOut goes on.
        try
        {
            // The review is requested only while the dashboard is the current view model.
            // Otherwise nothing is requested or tracked.
            if (CurrentViewModelType.FullName.Contains("DashBoardPageViewModel"))
            {
                // The boolean passed to RequestReview is the plugin's test-mode flag. It is true
                // on iOS only when BuildEnvironment is non-empty, and false on Android in both
                // branches. On other platforms only the tracking event fires.
                if (!string.IsNullOrEmpty(_services.AppSettings.BuildEnvironment))
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        // The iOS request is marshalled to the main thread. The Android request
                        // runs on the calling context.
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            
                            await CrossStoreReview.Current.RequestReview(true);
                        });
                    }

                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        await CrossStoreReview.Current.RequestReview(false);
                    }

                    TrackEventDetails("InAppReviewCalled", "Yes,InAppStoreReviewCalled", "user_id", _services.AppCache.State.UserInfo.UserId);
                    return;
                }
                else
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            
                            await CrossStoreReview.Current.RequestReview(false);
                        });
                    }

                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        await CrossStoreReview.Current.RequestReview(false);
                    }

                    TrackEventDetails("InAppReviewCalled", "Yes,InAppStoreReviewCalled", "user_id", _services.AppCache.State.UserInfo.UserId);

                }
                
            }
        }
        catch (Exception ex)
        {
            AppLogger.LogException(ex);
        }
    }

    private async Task SaveDefaultNotificationsettings()
    {
        if ((_services.AppCache.State.ProfilePageBiometricViewEnabled == true) && _services.AppCache.State.MessageNotificationDefaultSettingsSaved == false)
        {
            await CheckAndInsertDefaultSettings();
        }
    }

    /// <summary>
    /// Shows the file tooltip.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task FileToolTip()
    {
        DateTime filesTabVisitedDate = DateTime.Now;

        // The file tooltip needs at least DateDifferenceInMinutes since the last shown time, the
        // Files feature, and a files tab not yet visited. For example, with 60 minutes configured
        // and the last show 30 minutes ago, 30 < 60 and it is skipped.
        if ((((filesTabVisitedDate - _services.AppCache.State.FileTabVisitedDate).TotalMinutes) >= _appSettings.DateDifferenceInMinutes) && (_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentFiles) && (_services.AppCache.State.IsFilesTabVisited == false))
        {
            await ShowFileToolTip();
            // The timestamp is saved after the tooltip is awaited, so the interval restarts from
            // when the tooltip closes.
            AppStorageHelper.FileTabVisitedDate(_services, DateTime.Now);
        }
    }

    /// <summary>
    /// Shows the MoreMenuToolTip popup.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task MoreMenuToolTip()
    {
        DateTime notificationSettingVisitedDate = DateTime.Now;

        if ((((notificationSettingVisitedDate - _services.AppCache.State.NotificationSettingVisitedDate).TotalMinutes) >= _appSettings.DateDifferenceInMinutes) && (_services.AppCache.State.CompanyFeature != CompanyFeature.ELLETECAgentTools) && (_services.AppCache.State.IsNotificationSettingVisited == false) && (_services.AppCache.State.ProfilePageBiometricViewEnabled == true))
        {
            await ShowMoreMenuToolTip();
            AppStorageHelper.SaveNotificationSettingVisitedDate(_services, DateTime.Now);
        }
    }

    /// <summary>
    /// Shows the StartOrderToolTip popup.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task StartOrderToolTip()
    {
        DateTime notificationSettingVisitedDate = DateTime.Now;

        // Unlike the other two tooltips, this one has no feature check. Only the interval and the
        // visited flag gate it.
        if ((((notificationSettingVisitedDate - _services.AppCache.State.StartOrderVisitedDate).TotalMinutes) >= _appSettings.DateDifferenceInMinutes) && (_services.AppCache.State.IsStartOrderVisited == false))
        {
            await ShowStartOrderToolTip();
            AppStorageHelper.StartOrderVisitedDate(_services, DateTime.Now);
        }
    }

    private async Task ShowFileToolTip()
    {
        // On iOS the rectangle width becomes 95% of the screen width in device-independent units.
        // For example, 1170 px at density 3 gives 390 × 0.95 = 370.5, truncated to 370.
        var _rect = _services.AppCache.State.FileToolTipModel.Rect;
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            _rect.Width = (int)(DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density * 0.95);
        }

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppPopupInputService.ShowFileToolTip(_rect, StatusBarHeight);
            
        });
    }

    /// <summary>
    /// Displays the more menu tooltip.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task ShowMoreMenuToolTip()
    {
        // A width of 110 or less, including an unset 0, becomes 300. On iOS a height of 40 or less
        // becomes 50. The fallbacks are written back to the properties and kept for later calls.
        TabBarWidth = TabBarWidth > 110 ? TabBarWidth : 300;
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            TabBarHeight = App.TabBarHeightIos > 40 ? App.TabBarHeightIos : 50;
        }

        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppPopupInputService.ShowMoreMenuToolTip(_services.AppCache.State.MoreMenuToolTipModel.Rect, TabBarWidth, TabBarHeight);
            // The "got it" flag is saved only after the tooltip popup's task completes.
            AppStorageHelper.SaveMoreTooltipGotItClicked(_services, true);
            
        });
    }

    /// <summary>
    /// Shows the tooltip for the start order.
    /// </summary>
    private async Task ShowStartOrderToolTip()
    {
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            await AppPopupInputService.ShowStartOrderToolTip(_services.AppCache.State.CompanyFeature.ToString(), _services.AppCache.State.StartOrderToolTipModel, StatusBarHeight);
            
        });
    }

    protected override async Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
    {
        // Base navigation handling runs first. A deep-link refresh is then published only for
        // QuotePro, with a page indicator, a selected file number and a current location on
        // dashboardpage. PublishAsync is not awaited.
        await OnNavigatingTo(sender, args);
        var _currentReferralUri = DeepLinkReferralHelper.GetCurrentReferralUri();
        if ((_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentQuotePro) && (!string.IsNullOrEmpty(_services.AppCache.State.FilePageIndicator)) && (!string.IsNullOrEmpty(SelectedFileItem?.FileDetailInfo?.FileNumber)) && (args.Current.Location.ToString().Contains("dashboardpage")))
        {
            EventAggregator.PublishAsync(new IntentDeepLinkRefreshEvent(_services.AppCache.State.FilePageIndicator, _currentReferralUri));
        }

        var _currentUriStr = AppSpinner.CurrentUri ?? string.Empty;       
        await SetDashboardControlsVisibility(_currentUriStr);
        AppSpinner.CurrentUri = null;
        if (!CompanyDetails.CompanyProfileDetail.IsEmpty)
        {
            FloatingButtonVisibility(CompanyDetails.CompanyProfileDetail);
        }

        if ((_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentTools) || (_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentQuotePro))
        {
            LoadDefaultFloatingButtonList();
        }

        SaveUserIdAndAppRatingDateTime(_currentUriStr);
        _services.AppCache.State.ProfilePageBiometricViewEnabled = AppStorageHelper.GetBiometrics(_services) ?? BiometricsValidator.Check(_services) == "Active";
        // The rating prompt can hold the sequence for ten seconds or more. The tooltips and the
        // later loads wait behind it.
        await ShowDoYouLikePowerSnapPopup();
        await SaveDefaultNotificationsettings();
        await FileToolTip();
        await MoreMenuToolTip();
        await StartOrderToolTip();
        await GetFileDetailsScreenEvent();
        await GetSampleQuoteExpirationDays();
    }

    protected override Task OnShellNavigated(string sender, ShellNavigatedEventArgs args)
    {
        // The "NavigatetoAppxaml" message goes out on the first navigated event while
        // App.ShellNavigate is false. Setting the flag stops repeats.
        if (!App.ShellNavigate)
        {
            WeakReferenceMessenger.Default.Send((App)App.Current, "NavigatetoAppxaml");
            App.ShellNavigate = true;
        }

        return base.OnShellNavigated(sender, args);
    }

    /// <summary>
    /// Updates the file details header based on the selected tab.
    /// </summary>
    private void UpdateFileDetailsHeader()
    {
        // For the Task type the headers are rebuilt with the file's document and message counts
        // before selection.
        if (App.Type == "Task")
        {
            LoadFileListHeaders(SelectedFileItem.DocumentCount, null, SelectedFileItem.MessageCount);
        }

        if (!string.IsNullOrEmpty(App.Type))
        {
            // Task selects "Progress" and Messaging selects "Messages", and every other header is
            // deselected. Any other non-empty type deselects all headers. A null or empty type
            // leaves the selection untouched.
            FileDetailsHeader.ToList().ForEach(obj =>
            {
                if (obj.Header == "Progress" && App.Type == "Task")
                {
                    obj.IsSelected = true;
                }
                else if (obj.Header == "Messages" && App.Type == "Messaging")
                {
                    obj.IsSelected = true;
                }
                else
                {
                    obj.IsSelected = false;
                }
            });
        }
    }

    /// <summary>
    /// Navigates to the progress page based on the provided order reference number and requestor type.
    /// </summary>
    /// <param name="orderRefNum">The order reference number.</param>
    /// <param name="RequestorType">The requestor type.</param>
    public async Task NavigateToProgress(string orderRefNum, string RequestorType)
    {
        try
        {
            // Any open popup is closed by message before navigating, so none stays over the file
            // card page.
            WeakReferenceMessenger.Default.Send(Microsoft.Maui.Controls.Application.Current, "CloseFilterPopup");
            WeakReferenceMessenger.Default.Send(Microsoft.Maui.Controls.Application.Current, "CloseMorePopup");
            WeakReferenceMessenger.Default.Send(string.Empty, "CloseCalculatorPopup");
            WeakReferenceMessenger.Default.Send(Microsoft.Maui.Controls.Application.Current, "CloseEmailContactListPopup");
            WeakReferenceMessenger.Default.Send(Microsoft.Maui.Controls.Application.Current, "CloseAdditionalPopup");
            WeakReferenceMessenger.Default.Send(Microsoft.Maui.Controls.Application.Current, "CloseEmailContactPopup");
            // The Document type only returns to the dashboard root and clears App.Type. No file
            // card is fetched.
            if (App.Type == "Document")
            {
                await AppNavigationService.GoToAsync<DashBoardPageViewModel>("//roottab/dashboard/dashboardpage", vm => { });
                App.Type = null;
            }
            else
            {
                var requestorType = ConvertRequestorType(RequestorType);
                var fileNumber = orderRefNum;

                AppSpinner.ShowLoading(false);


                var response = await _services.FileService.GetFileCardDetail(
                    fileNumber,
                    requestorType,
                    _services.AppCache.State.AuthInfo.AccessToken,
                    _services.AppCache.State.CurrentTenantDetails.TenantType,
                    App.DeviceDensity,
                    App.DeviceType,
                    _services.AppCache.State.UserInfo);

                // response.Data is read without a null check. A null FileDetailInfo sends the
                // response to the error handler.
                SelectedFileItem = response.Data.Item1;
                if (SelectedFileItem?.FileDetailInfo != null)
                {
                    UpdateFileDetailBadge(SelectedFileItem);
                    UpdateFileDetailsHeader();

                    var documents = response.Data.Item1.FileDetailInfo?.FileDocumentInfo;
                    var tasks = response.Data.Item1.FileTaskInfo;

                    TrackEventDetails("file_card", "Redirected to file information page", "file_number", fileNumber);

                    // The file number from the caller replaces the one in the response, so
                    // FileCardOutputPage receives the requested number.
                    response.Data.Item1.FileDetailInfo.FileNumber = fileNumber;
                    // The viewed time is UTC in a fixed invariant format with a 12-hour clock and
                    // AM/PM. HandleTask later sends it to the server.
                    SelectedFileItem.FileDetailViewedTime = DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
                    var navigationParameter = new Dictionary<string, object>();
                    // The dashboard root is reached first with an empty parameter set. The file
                    // card page is then pushed on top with its own dictionary.
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("//roottab/dashboard/dashboardpage", navigationParameter);
                        
                    });

                    navigationParameter = new Dictionary<string, object>()
                    {
                        { "FileDetailInfo", response.Data.Item1.FileDetailInfo },
                        { "FileDetailInfo.SharedBy", null },
                        { "CustomScrollableHeaderList", FileDetailsHeader },
                        { "SelectedTab", (App.Type == "Task" ? "Progress" : "Messages") },
                        { "Contacts", response.Data.Item1.FileContactInfo },
                        { "Tasks", tasks },
                        { "Documents", documents },
                        { "CompanyName", CompanyName },
                        { "FileMsgs", SortMessageCollection(response.Data.Item1.FileMessageInfo) },
                        { "ImageUrlString", _services.AppCache.State.UserInfo.ProfilePicUrl },
                        { "FileDetailInfo.RequestorTypeValue", RequestorType },
                        { "MsgHomePageVisible", true },
                        { "FileDetailInfo.InvitationId", response.Data.Item1.FileDetailInfo.InvitationId },
                    };

                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("FileCardOutputPage", navigationParameter);
                        
                    });

                    WeakReferenceMessenger.Default.Send((object)string.Empty, "ScrollHeader");
                    HandleTask(fileNumber);
                    App.Type = null;
                    // The app badge takes the total that HandleTask has just reduced.
                    App.BadgeCount = ViewModelBase.UpdatedTotalBadgeCount;
                }
                else
                {
                    await HandleFileCardDetailResponseErrors(response);
                }
            }

            // For the Tools feature, quotes-only mode is applied after both the Document path and
            // the file card path.
            if (_services.AppCache.State.CompanyFeature == CompanyFeature.ELLETECAgentTools)
            {
                ShowQuotesOnly();
            }

            AppSpinner.HideLoading();
            await AppErrorService.ProcessErrors();
        }
        catch (Exception ex)
        {
            HandleUIError(ex, true);
        }
    }

    /// <summary>
    /// Navigates to the dashboard page.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task NavigateToProcessUri()
    {

        await AppNavigationService.GoToAsync<DashBoardPageViewModel>("//roottab/dashboard/dashboardpage", vm => { });

    }

    private async Task HandleFileCardDetailResponseErrors(ServiceResponse<ValueTuple<FileCardDetailResponse, Renvetor.ElneLia.Mobile.Models.Models.Error>> response)
    {
        if (response.Data.Item2 != null)
        {
            if (response.Data.Item2.ErrorCode == "System Exception")
            {
                AppErrorService.AddError(response.Data.Item2.ErrorDescription, ViewModelError.ErrorAction.ShowGlobal, ViewModelError.ErrorSeverity.Critical, "file_card");
            }
            else if (response.Data.Item2.ErrorCode == "ERR_001")
            {
                AppErrorService.AddError("A system exception has occurred", ViewModelError.ErrorAction.ShowGlobal, ViewModelError.ErrorSeverity.Critical, "file_card");
            }
        }
        else if (response.ErrorMessage == "TokenExpired")
        {
            // An expired token clears the stored login and biometric info before the files tab
            // flow runs again.
            await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
            await FilesTabTapped();
        }
        else
        {
            AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.ShowGlobal, ViewModelError.ErrorSeverity.Critical, "file_card");
        }
    }

    /// <summary>
    /// Handles the task for a given file number.
    /// Updates the progress count and last viewed date/time for the file.
    /// </summary>
    /// <param name="fileNumber">The file number.</param>
    private void HandleTask(string fileNumber)
    {
        if (App.Type == "Task")
        {
            // The file's progress count comes off the total badge, and the file's count is reset
            // to "0". For example, a total of 7 with ProgressCount "3" leaves 4. A null count
            // converts to 0 and changes nothing.
            UpdatedTotalBadgeCount = UpdatedTotalBadgeCount - Convert.ToInt32(SelectedFileItem.ProgressCount);
            SelectedFileItem.ProgressCount = "0";
            // The server update runs on the thread pool without being awaited. A failed update is
            // only tracked, and the local counts stay reduced.
            Task.Run(async () =>
            {
                var lastViewedUpdateResponse = await _services.FileService.UpdateLastViewedDateTime(fileNumber, "Progress", SelectedFileItem.FileDetailViewedTime, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);

                // if failed to update to the server, still carry on the functions
                if (lastViewedUpdateResponse.Data.Item1.Equals(false))
                {
                    TrackEventDetails("update_badge", "Failure in updating badge", "user_id", _services.AppCache.State.UserInfo.UserId);
                }
            });
        }
    }

    public void SaveFloatingLocation(string location)
    {
        AppStorageHelper.SaveFloatButtonLocation(_services, location);
    }

    /// <summary>
    /// Displays the more menu popup and handles the selected option.
    /// </summary>
    public async Task ShowMorePopup()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // On iOS the button position message is sent before the menu opens.
            WeakReferenceMessenger.Default.Send("10", "SetiOSButtonPosition");
        }

        var menutemList = PowerSnap.Helpers.PopUpHelper.GetMoreMenuOptionList(_services);
        // Default notification settings are inserted first when the menu contains a settings entry
        // and a notification token is registered.
        if (ViewModelBase.IsContainSettings(menutemList) && CheckNotificationRegisterToken())
        {
            await CheckAndInsertDefaultSettings();
        }

        var selectedOption = new object();
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            selectedOption = await AppPopupInputService.ShowInputSelectionPopup("More menu", menutemList);
            
        });

        // "Close" comes back as a plain string. Any other result is treated as an Item, and its
        // Text is passed to FetchMoreChoice.
        if (selectedOption is string str && str.Equals("Close"))
        {
            return;
        }

        var selectedMoreChoice = selectedOption as Item;
        await FetchMoreChoice(selectedMoreChoice.Text);
    }

    /// <summary>
    /// Shows the floating action popup and handles the selected option.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task ShowFloatingActionPopup()
    {
        // Sort the floating action buttons based on their FloatingActionId
        var SortedFloatingActionButtons = CompanyDetails.FloatingActionButtonList.OrderBy(x => x.FloatingActionId);

        // Cast each item to object and initialize the floatingActionButtonList with the sorted collection
        var floatingActionButtonList = SortedFloatingActionButtons.Cast<object>().ToList();
        // Hide the floating action button
        IsFloatingButtonVisible = false;
        var selectedOption = new object();
        TrackEventDetails("FloatingActionButton_Clicked", "FloatingAction Expanded View", "user_id", _services.AppCache.State.UserInfo.UserId);
        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
        {
            // Show the floating action popup and await the selected option
            selectedOption = await AppPopupInputService.ShowFloatingActionPopup(floatingActionButtonList, _services.AppCache.State.FloatingButtonPosition);
            
        });
        // Show the floating action button again
        IsFloatingButtonVisible = true;
        // Check if the selected option is "Close"
        if (selectedOption is string str && str.Equals("Close"))
        {
            return;
        }

        var selectedMoreChoice = selectedOption as FloatingActionButton;

        // Check if the selected option is related to "Send us your feedback"
        if (selectedMoreChoice.ViewType == "PageView")
        {
            // Track the event that the send us your feedback is clicked
            TrackEventDetails("FloatingActionButton_SendUsFeedback", selectedMoreChoice.PageName, "user_id", _services.AppCache.State.UserInfo.UserId);
            // Navigate to the SendUsFeedbackpage
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                // PageView buttons navigate to the route in PageName. Every other view type opens
                // SourceUrl.
                await AppNavigationService.NavigateToAsync(selectedMoreChoice.PageName);
                
            });
        }
        else
        {
            TrackEventDetails("FloatingActionBtn_RealSourceUniverstity", "RealSourceUniversity Page", "user_id", _services.AppCache.State.UserInfo.UserId);
            // The Uri constructor needs an absolute URL string. The page opens in the
            // system-preferred browser with its title shown.
            var url = new Uri(selectedMoreChoice.SourceUrl);
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                var options = new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Show
                };

                await Browser.Default.OpenAsync(url, options);
                
            });
            // On iOS the button position is sent again after OpenAsync returns.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                WeakReferenceMessenger.Default.Send("10", "SetiOSButtonPosition");
            }
        }
    }
}
