/*
 * Runs the dashboard's work when Shell navigation starts and after it lands. Both handlers take
 * the last path segment of the current and target locations and stop early when both are
 * "dashboardpage" (after arrival, only if App.Type is also null). OnNavigatingTo reroutes the
 * "more" tab, prepares the profile page view model and drops the selected file unless the target
 * is the file card output page. OnNavigatedTo then rebuilds quotes, tabs, badges and settings,
 * saves the app cache and ends with the shared handler and a rating popup.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MoreLinq;
using PowerSnap.Helpers;
using PowerSnap.Platforms;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Helpers;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        
        public async Task OnNavigatingTo(string sender, ShellNavigatingEventArgs args)
        {
            // Keeps only the text after the final '/', e.g. "//roottab/dashboardpage" gives
            // "dashboardpage"; a null args or location leaves the result null.
            var routeFrom = args?.Current?.Location?.OriginalString?.Split('/', StringSplitOptions.None).LastOrDefault()?.Replace("/", "");
            var routeTo = args?.Target?.Location?.OriginalString?.Split('/', StringSplitOptions.None).LastOrDefault()?.Replace("/", "");
            if (routeFrom == "dashboardpage" && routeTo == "dashboardpage")
            {
                return;
            }
            if (string.IsNullOrEmpty(args?.Target?.Location?.OriginalString) == false && args.Target.Location.OriginalString.Contains("//roottab/more"))
            {
                // Cancelling stops Shell from opening the "more" route, and the command runs in
                // its place; there is no return, so the later checks and HandleNavigatingToAsync
                // still run.
                await Task.FromResult(args.Cancel());
                DashBoardMoreTappedCommand.Execute();
            }
            if (string.IsNullOrEmpty(args?.Target?.Location?.OriginalString) == false && args.Target.Location.OriginalString.Contains("//roottab/profile/profilepage"))
            {
                App.IsFromDashboard = true;
                // Registers a setup callback, so the profile page view model receives this
                // dashboard's company code, details and GUID when it is set up.
                ViewModelBase.AppInitialiserService.SetInitialiser<ProfilePageViewModel>(vm =>
                {
                    vm.CompanyCode = CompanyCode;
                    vm.CompanyDetails = CompanyDetails;
                    vm.CompanyGuid = CompanyGuid;
                });
            }
            // The match ignores case, so the selected file survives only on the way to the file
            // card output page, whose return is handled by the badge update after arrival; an
            // empty target also leaves it set.
            if (!string.IsNullOrEmpty(args?.Target?.Location?.OriginalString) && !args.Target.Location.OriginalString.ToLower().Contains("filecardoutputpage"))
            {
                ViewModelBase.SelectedFileItem = null;
            }

            // Stops this view model from getting "ShowToolTip" messages while another page is
            // shown.
            WeakReferenceMessenger.Default.Unregister<App, string>(this, "ShowToolTip");
            await HandleNavigatingToAsync(sender,args);               
        }

        public async Task OnNavigatedTo(string sender, ShellNavigatingEventArgs args)
        {
            try
            {
                QuoteSet = 0;
                IsSharedWithMeSelected = _services.AppCache.State.IsSharedWithMeSelected ?? false;
                RouteOutStr = args?.Current?.Location?.OriginalString?.Split('/', StringSplitOptions.None)?.LastOrDefault()?.Replace("/", "");
                var RouteTo = args?.Target?.Location?.OriginalString?.Split('/', StringSplitOptions.None)?.LastOrDefault()?.Replace("/", "");
                
                if (RouteOutStr == "dashboardpage" && RouteTo == "dashboardpage" && App.Type == null)
                {
                    return;
                }
                // This is a case-sensitive exact match against the last segment, unlike the
                // lower-cased Contains check further down.
                if (RouteOutStr == "FileCardOutputPage" && _services.AppCache.State.CompanyFeature != CompanyFeature.Quotes)
                {
                    SwitchToFilesTab();
                }
                string navigatedFromRoute = args?.Current?.Location?.OriginalString;
                Application.Current.Resources["WhiteBackground"] = Colors.White;
                TabBarWidth = DisplayHeights.GetTabBarWidth();
                TabBarHeight = DisplayHeights.GetTabBarHeight();

                // Migration runs before both quote lists and the total count are cleared, so
                // GetQuotes reloads them from an empty state.
                await MigrateQuotesToDataBase();
                QuotesList?.Clear();
                App.QuotesList.Clear();
                App.TotalQuoteCount = 0;
                await GetQuotes();
                await HandleSubscribe(navigatedFromRoute);

                // Right after OTP or login confirmation, and only once signed in, the files tab is
                // opened and the flag records the source page.
                if (!string.IsNullOrEmpty(navigatedFromRoute) && ((navigatedFromRoute.Contains("VerifyOtpPage") || navigatedFromRoute.Contains("LoginConfirmationPage")) && ViewModelBase.AuthManager.GetAuthState() == AuthState.Authenticated))
                {
                    IsFromLoginConfirmationPage = true;
                    await FilesTabTapped();
                }
                await SetDashboardControlsVisibility(navigatedFromRoute);

                // When the phone number changed on the profile page, the new number is stored as
                // the old one so this branch does not repeat, then the file tab count is fetched
                // again.
                if (!string.IsNullOrEmpty(navigatedFromRoute) && navigatedFromRoute.Contains("profilepage")
                    && !string.IsNullOrEmpty(_services.AppCache.State?.OldPhoneNo) && _services.AppCache.State?.OldPhoneNo != _services.AppCache.State.UserInfo.Phone)
                {
                    await AppStorageHelper.SaveOldPhoneNo(_services, _services.AppCache.State.UserInfo.Phone);
                    await GetFileTabCount();
                }
                if (!string.IsNullOrEmpty(navigatedFromRoute) && navigatedFromRoute.ToLower().Contains("filecardoutputpage"))
                {
                    // Uses the selected file kept by OnNavigatingTo; the badge is hidden only when
                    // the new total is zero.
                    UpdateFileListBadge(CollectionList?.ToList(), ViewModelBase.SelectedFileItem);
                    TotalBadgeCount = ViewModelBase.UpdatedTotalBadgeCount;
                    if (TotalBadgeCount == 0)
                    {
                        TotalBadgeNotificationCountVisible = false;
                    }
                }
                SaveUserIdAndAppRatingDateTime(navigatedFromRoute);
                // A stored biometrics value wins; only when it is null does the validator decide,
                // and then only "Active" counts as enabled.
                _services.AppCache.State.ProfilePageBiometricViewEnabled = AppStorageHelper.GetBiometrics(_services) ?? BiometricsValidator.Check(_services) == "Active";
                GenerateFilterChipList();
                await GetToken();
                // Cleared before the save so the reset source route is persisted with the rest of
                // the cache.
                _services.AppCache.State.IsNavigatedFrom = "";
                await _services.AppCache.Save();
                await HandleNavigatedToAsync(sender,args);
                await ShowDoYouLikePowerSnapPopup();
            }
            catch (Exception ex)
            {
                // Any failure is logged and the remaining steps, including the rating popup, are
                // skipped.
                ViewModelBase.AppLogger.LogException(ex);
            }
        }

    }
}
