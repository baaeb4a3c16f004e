/*
 * Loads a file card's detail and opens the file output page, builds that page's tab headers, runs
 * the file, date and shared-with-me filter popup, routes the "more" menu choices, and keeps badge
 * counts in step. FetchFileDetails either takes a local sample detail or calls the file service,
 * then passes the detail, tab headers and lists to the page as navigation parameters. Service
 * failures go through HandleResponseError into AppErrorService and are shown by ProcessErrors.
 * Filter taps change only the view model properties; ShowFilter compares them with the app cache
 * state when the popup returns "Close", and only then saves them, rebuilds the chip texts and
 * reloads the files. UpdateBadgecount copies counts from SelectedFileItem onto the matching list
 * card, caps each card's sum at 99 and then applies UpdatedTotalBadgeCount as the total.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using static Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Helpers;
using Renvetor.ElneLia.Mobile.Models.Models;
using System;
using PowerSnap.Platforms;
using MoreLinq;
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using PowerSnap.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        #region Private Method Start
        /// <summary>
        /// Opens the detail page for one card. Sample cards never call the service or show the
        /// spinner, and messsageIconClicked is only used on the service path, where it selects the
        /// Messages tab instead of File Information.
        /// </summary>
        private async Task FetchFileDetails(FileCardListResponse item, Boolean messsageIconClicked = false)
        {
            try
            {
                if (item.SampleFileCard)
                {
                    // The sample detail comes from local data, so its FileNumber and CompanyName
                    // are overwritten below to match the tapped card. This branch passes fewer
                    // parameters than the service branch, with no messages, sharer or invitation
                    // id.
                    var sampleFileDetailResponse = GetSampleFileDetailFromLocal();
                    SelectedFileItem = sampleFileDetailResponse;
                    UpdateFileDetailBadge(SelectedFileItem);
                    string fileNumber = item.OrderRefNum;
                    var fileDocumentInfo = sampleFileDetailResponse.FileDetailInfo.FileDocumentInfo;
                    var fileTasksInfo = sampleFileDetailResponse.FileTaskInfo;
                    sampleFileDetailResponse.FileDetailInfo.FileNumber = fileNumber;
                    sampleFileDetailResponse.FileDetailInfo.CompanyName = CompanyName;

                    var navigationParameter = new Dictionary<string, object>
                {
                     {"FileDetailInfo",sampleFileDetailResponse.FileDetailInfo},
                     {"CustomScrollableHeaderList",FileDetailsHeader},
                     {"SelectedTab","File Information"},
                     {"Contacts",sampleFileDetailResponse.FileContactInfo},
                     {"Tasks",fileTasksInfo},
                     {"Documents",fileDocumentInfo},
                     {"CompanyName",CompanyName }
                };
                    // Navigation is marshalled to the main thread because this method can continue
                    // on a background thread after its awaits.
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("FileCardOutputPage", navigationParameter,
                            true);
                    });
                }
                else
                {

                    // The service expects a single requestor type, so a comma-separated
                    // combination is collapsed by ConvertRequestorType.
                    string requestorType = ConvertRequestorType(item.RequestorType);
                    string fileNumber = item.OrderRefNum;
                    // HideLoading is reached after every response outcome below, whether success
                    // or error, but not when an exception jumps to the catch block.
                    AppSpinner.ShowLoading();
                    // Data is a tuple: Item1 is the detail and Item2 is an Error object that the
                    // else branches below check.
                    var response = await _services.FileService.GetFileCardDetail(fileNumber, requestorType, _services.AppCache.State.AuthInfo.AccessToken, _services.AppCache.State.CurrentTenantDetails.TenantType, App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo);
                    // Assigned before the null check, so a failed call can leave SelectedFileItem
                    // null; UpdateBadgecount tests for null before using it.
                    SelectedFileItem = response.Data.Item1;
                    if (SelectedFileItem?.FileDetailInfo is not null)
                    {
                        UpdateFileDetailBadge(SelectedFileItem);

                        var fileDocumentInfo = response.Data.Item1.FileDetailInfo?.FileDocumentInfo;
                        var fileTasksInfo = response.Data.Item1.FileTaskInfo;
                        if (messsageIconClicked)
                        {
                            // Selects only the Messages header and clears all others, so the
                            // header list agrees with the "Messages" SelectedTab passed below.
                            FileDetailsHeader?.ForEach(fileDetailsHeaderItem =>
                            {
                                fileDetailsHeaderItem.IsSelected = fileDetailsHeaderItem.Header.Equals("Messages");
                            });
                        }
                        TrackEventDetails("file_card", "Redirected to file information page", "file_number", fileNumber);
                        // Sets the detail's FileNumber to the requested OrderRefNum.
                        // UpdateFileListBadge matches list cards on this field, so the detail's
                        // counts land on the card that was tapped.
                        response.Data.Item1.FileDetailInfo.FileNumber = fileNumber;

                        // Stored as a UTC string in invariant culture, using month/day/year order
                        // and a 12-hour clock with an AM/PM marker.
                        SelectedFileItem.FileDetailViewedTime = DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);

                        // The target page reads these values by key. Messages are ordered by
                        // SortMessageCollection before they are handed over.
                        var navigationParameter = new Dictionary<string, object>
                    {
                        {"FileDetailInfo",response.Data.Item1.FileDetailInfo},
                        {"FileDetailInfo.SharedBy",item.SharedBy},
                        {"CustomScrollableHeaderList",FileDetailsHeader},
                        {"SelectedTab",messsageIconClicked ? "Messages":  "File Information" },
                        {"Contacts",response.Data.Item1.FileContactInfo},
                        {"Tasks",fileTasksInfo},
                        {"Documents",fileDocumentInfo},
                        {"CompanyName",CompanyName },
                        {"FileMsgs",SortMessageCollection(response.Data.Item1.FileMessageInfo) },
                        {"ImageUrlString",_services.AppCache.State.UserInfo.ProfilePicUrl },
                        {"FileDetailInfo.RequestorTypeValue",item.RequestorType },
                        { "MsgHomePageVisible", true},
                        {"SelectedFile", item },
                        {"FileDetailInfo.InvitationId", item.InvitationId }
                    };
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("FileCardOutputPage", navigationParameter,
                            true);
                        });

                        // Sent after navigation completes, with an empty payload, to whichever
                        // recipients are registered for the "ScrollHeader" token.
                        WeakReferenceMessenger.Default.Send<object, string>("", "ScrollHeader");
                    }
                    else if (response.Data.Item2 is not null)
                    {
                        await HandleResponseError(response, response.Data.Item2.ErrorCode);
                    }
                    else
                    {
                        await HandleResponseError(response, response.ErrorMessage);
                    }
                    AppSpinner.HideLoading();
                    // Shows any errors that HandleResponseError queued, after the spinner is gone.
                    await AppErrorService.ProcessErrors();
                }
            }
            catch (Exception e)
            {
                HandleUIError(e, true, ErrorAction.Cancel);
            }
        }
        /// <summary>
        /// Maps an error code or message to user feedback. "System Exception" shows the server's
        /// ErrorDescription from the Error item. "ERR_001" shows a fixed text. "TokenExpired"
        /// queues no error: it clears the saved login and biometric settings and reloads through
        /// FilesTabTapped. Any other value, including null, shows response.ErrorMessage rather than
        /// the code that was switched on.
        /// </summary>
        private async Task HandleResponseError(ServiceResponse<(FileCardDetailResponse, Error)> response, string? errormsg)
        {
            switch (errormsg)
            {
                case "System Exception":
                    AppErrorService.AddError(response.Data.Item2.ErrorDescription, ErrorAction.Cancel,
                        ErrorSeverity.Exception, "file_card");
                    break;
                case "ERR_001":
                    AppErrorService.AddError("A system exception has occurred", ErrorAction.Cancel,
                        ErrorSeverity.Exception, "file_card");
                    break;
                case "TokenExpired":
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, null, null, false, false);
                    await FilesTabTapped();
                    break;
                default:
                    AppErrorService.AddError(response.ErrorMessage, ErrorAction.Cancel,
                        ErrorSeverity.Exception, "file_card");
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the five file-detail tabs in the fixed order File Information, Contacts,
        /// Documents, Messages, Progress, with Index 0 to 4 and the first tab selected. The
        /// parameters come in a different order (document, progress, message) from the tabs they
        /// feed. A null count gives no badge. Any other value is parsed with Convert.ToInt32, so
        /// "3" gives a badge of 3 and a non-numeric or empty string throws.
        /// </summary>
        private void LoadFileListHeaders(string documentCount, string progressCount, string messageCount)
        {
            FileDetailsHeader = new ObservableCollection<ScrollableHeaderItemModel>
            {
                new()
                {
                    Header = "File Information",
                    IsSelected = true,
                    Index = 0,
                    BadgeCount = null
                },
                new()
                {
                    Header = "Contacts",
                    IsSelected = false,
                    Index = 1,
                    BadgeCount = null
                },
                documentCount is null ? new ()
                {
                    Header = "Documents",
                    IsSelected = false,
                    Index = 2,
                    BadgeCount = null
                }: new ()
                {
                    Header = "Documents",
                    IsSelected = false,
                    Index = 2,
                    BadgeCount =  Convert.ToInt32(documentCount)
                },
                messageCount is null ?new ()
                {
                    Header = "Messages",
                    IsSelected = false,
                    Index = 3,
                    BadgeCount = null
                }: new ()
                {
                    Header = "Messages",
                    IsSelected = false,
                    Index = 3,
                    BadgeCount =  Convert.ToInt32(messageCount)
                },
                progressCount is null ? new ()
                {
                    Header = "Progress",
                    IsSelected = false,
                    Index = 4,
                    BadgeCount = null
                }: new ()
                {
                    Header = "Progress",
                    IsSelected = false,
                    Index = 4,
                    BadgeCount =  Convert.ToInt32(progressCount)
                }
            };
        }
        /// <summary>
        /// Opens the filter popup with the cached selections ticked, and applies the choices only
        /// if the popup returns "Close" and at least one value changed.
        /// </summary>
        private async Task ShowFilter()
        {
            try
            {
                SelectedFilesValue = _services.AppCache.State.SelectedFilesValue;
                // The date list holds calendar years taken from the current clock, so a cached
                // year can drop out of it (for example a year more than two years back). In that
                // case the value falls back to index 1, "Past 6 Months", and is saved.
                var anySelected = FilterDateList.Where(x => x.FilterValue == _services.AppCache.State.SelectedDatesValue);
                if (anySelected.Any())
                {
                    SelectedDatesValue = _services.AppCache.State.SelectedDatesValue;
                }
                else
                {
                    SelectedDatesValue = FilterDateList[1].FilterValue;
                    await AppStorageHelper.SaveSelectedFiltervalue(_services, SelectedFilesValue, SelectedDatesValue, IsSharedWithMeSelected);
                }

                // First throws if a cached value matches no entry; the catch below reports that as
                // a UI error. Only the matching entry is set to true here, and the other entries
                // keep their current flags.
                FilterFileList.First(x => x.FilterValue == _services.AppCache.State.SelectedFilesValue).IsSelected = true;
                FilterDateList.First(x => x.FilterValue == _services.AppCache.State.SelectedDatesValue).IsSelected = true;
                // Starts as a plain object so that the Equals("Close") test is false unless the
                // popup actually returned "Close".
                var isClosed = new object();
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    isClosed = await AppPopupInputService.ShowFilterView();
                });
                if (isClosed.Equals("Close"))
                {
                    // Saving and reloading only happen when a choice differs from the cached
                    // state, so closing without changes does not refetch the list.
                    if (SelectedDatesValue != _services.AppCache.State.SelectedDatesValue ||
                        SelectedFilesValue != _services.AppCache.State.SelectedFilesValue ||
                        IsSharedWithMeSelected != _services.AppCache.State.IsSharedWithMeSelected)
                    {
                        await AppStorageHelper.SaveSelectedFiltervalue(_services, SelectedFilesValue, SelectedDatesValue, IsSharedWithMeSelected);
                        // GenerateFilterChipList reads the app cache state, not these properties,
                        // so it runs after the save.
                        GenerateFilterChipList();
                        await FilesTabTapped();
                    }
                }
            }
            catch (Exception e)
            {
                HandleUIError(e, true, ErrorAction.Cancel);
            }
        }
        /// <summary>
        /// Both paths open the company list with IsCompanyChange set. When GPS is off and the
        /// stored permission is "Granted" it navigates at once; in every other case it waits 500 ms
        /// first.
        /// </summary>
        private async Task NavigateToChangeCompanyIOS()
        {
            bool GoSettingsFlag = true;
            if (!LocationPermission.IsGpsAvailable() && _services.AppCache.State.LocationPermission == PermissionStatus.Granted.ToString())
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoToAsync<CompanyListPageViewModel>("//changeCompany/companylistpage", vm =>
                    {
                        vm.IsCompanyChange = true;
                    });
                });
                GoSettingsFlag = false;
            }
            if (GoSettingsFlag)
            {
                await Task.Delay(500);
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoToAsync<CompanyListPageViewModel>("//changeCompany/companylistpage", vm =>
                    {
                        vm.IsCompanyChange = true;
                    });
                });
            }
        }
        /// <summary>
        /// When GPS is off but permission is granted, the user is asked first. "Yes" opens the
        /// device location settings and does not navigate. "No" opens the company list. Any other
        /// popup result does nothing. Without that condition it navigates directly.
        /// </summary>
        private async Task NavigateToChangeCompanyAndroid(PermissionStatus status)
        {
            if (!LocationPermission.IsGpsAvailable() && status == PermissionStatus.Granted)
            {
                string response = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Location Service Disabled", "Would you like to enable the location services in settings to get location based suggestions?", "Yes", "No");
                switch (response)
                {
                    case "Yes":
                        var locationInterface = new AppSettingsInterface();
                        locationInterface.OpenLocationSettings();
                        break;
                    case "No":
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.GoToAsync<CompanyListPageViewModel>("//changeCompany/companylistpage", vm =>
                            {
                                vm.IsCompanyChange = true;
                            });
                        });
                        break;
                }
            }
            else
            {
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoToAsync<CompanyListPageViewModel>("//changeCompany/companylistpage", vm =>
                    {
                        vm.IsCompanyChange = true;
                    });
                });
            }
        }
        /// <summary>
        /// Routes a "more" menu choice by its display name. Names with no case are ignored, and
        /// exceptions are reported through HandleUIError.
        /// </summary>
        private async Task FetchMoreChoice(string moreChoiceName)
        {
            try
            {
                var navigationParameter = new Dictionary<string, object>();
                switch (moreChoiceName)
                {
                    case "Teams":
                        // Two uppercased tabs with Full Access selected. SelectedTab is uppercased
                        // the same way so it matches the header text.
                        var fullAccessOptions = new List<ScrollableHeaderItemModel>(2)
                        {
                            new()
                            {
                                Header = "Full Access".ToUpper(),
                                IsSelected = true,
                                Index = 0
                            },
                            new()
                            {
                                Header = "File Level".ToUpper(),
                                IsSelected = false,
                                Index = 1
                            }
                        };
                        navigationParameter = new Dictionary<string, object>
                        {
                            {"CustomHeaderList", fullAccessOptions},
                            { "SelectedTab","Full Access".ToUpper()}
                        };
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("TeamsScreen", navigationParameter,
                            true);
                        });
                        break;

                    case "Additional Documents":
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("AdditionalDocsPage", null,
                            true);
                        });
                        break;
                    case "About":
                        // AutomationIds are assigned in list order as "0", "1", "2", and so on.
                        var items = PopUpHelper.GetAboutOptionList();
                        var itemsList = items.Cast<Item>().ToList();
                        if (itemsList.Count > 0)
                        {

                            int count = 0;
                            itemsList.ForEach(item =>
                            {
                                item.AutomationId = count.ToString();
                                count++;
                            });
                        }
                        navigationParameter = new Dictionary<string, object>
                        {
                            { "VersionNumber", AppInfo.VersionString },
                            { "MenuItemList", itemsList },
                            { "BuildEnvironment", _appSettings.BuildEnvironment }
                        };
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("AboutPage", navigationParameter,
                            true);
                        });
                        break;
                    case "Change Company":
                        // The status is saved only when GPS is available. The iOS path reads the
                        // saved value from the cache, while the Android path uses this status
                        // directly. Other platforms do not navigate.
                        PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                        if (LocationPermission.IsGpsAvailable())
                        {
                            await AppStorageHelper.SaveLocationPermission(_services, status.ToString());
                        }
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await NavigateToChangeCompanyIOS();
                        }
                        else if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            await NavigateToChangeCompanyAndroid(status);
                        }
                        break;
                    case "Notification Settings":
                        await NavigateToNotificationSettingsPage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                HandleUIError(e, true, ErrorAction.Cancel);
            }
        }
        /// <summary>
        /// Single-select toggle: the entry whose FilterValue equals obj is selected and becomes
        /// SelectedFilesValue, and all others are cleared. If nothing matches, every entry is
        /// cleared and SelectedFilesValue keeps its old value. Nothing is saved until ShowFilter
        /// sees the popup close.
        /// </summary>
        private Task FilterFilesTapped(object obj)
        {
            foreach (var filterModel in FilterFileList)
            {
                if (filterModel.FilterValue.Equals(obj))
                {
                    SelectedFilesValue = filterModel.FilterValue;
                    filterModel.IsSelected = true;
                }
                else
                {
                    filterModel.IsSelected = false;
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Same single-select rule as FilterFilesTapped, applied to the date list and
        /// SelectedDatesValue.
        /// </summary>
        private Task FilterDatesTapped(object obj)
        {
            foreach (var filterModel in FilterDateList)
            {
                if (filterModel.FilterValue.Equals(obj))
                {
                    SelectedDatesValue = filterModel.FilterValue;
                    filterModel.IsSelected = true;
                }
                else
                {
                    filterModel.IsSelected = false;
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Flips IsSharedWithMeSelected. As with the other filters, it is saved only when
        /// ShowFilter applies the popup result.
        /// </summary>
        private Task FilterSharedTapped(object obj)
        {
            if (!IsSharedWithMeSelected)
            {
                IsSharedWithMeSelected = true;
            }
            else
            {
                IsSharedWithMeSelected = false;
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Three status filters with AutomationIds "0" to "2". None is selected here; ShowFilter
        /// ticks the cached one.
        /// </summary>
        private void GetFilterFileList()
        {
            FilterFileList = new ObservableCollection<FilterModel>
            {
                new()
                {
                    Image = "Check", FilterText = "Open", FilterValue = "Open", IsSelected = false,
                    AutomationId = "0"
                },
                new()
                {
                    Image = "Check", FilterText = "Closed", FilterValue = "Closed", IsSelected = false, AutomationId = "1"
                },
                new()
                {
                    Image = "Check", FilterText = "Cancelled", FilterValue = "Cancelled", IsSelected = false,
                    AutomationId = "2"
                }
            };
        }
        /// <summary>
        /// Three relative ranges followed by three calendar years from the local clock: in year Y
        /// they are Y, Y-1 and Y-2. Index 1, "Past 6 Months", is the fallback that ShowFilter
        /// relies on.
        /// </summary>
        private void GetFilterDateList()
        {
            FilterDateList = new ObservableCollection<FilterModel>
            {
                new()
                {
                    Image = "Check",
                    FilterText = "Past 3 Months",
                    FilterValue = "Past 3 Months",
                    IsSelected = false,
                    AutomationId = "0"
                },
                new()
                {
                    Image = "Check",
                    FilterText = "Past 6 Months",
                    FilterValue = "Past 6 Months",
                    IsSelected = false,
                    AutomationId = "1"
                },
                new()
                {
                    Image = "Check",
                    FilterText = "Past 12 Months",
                    FilterValue = "Past 12 Months",
                    IsSelected = false,
                    AutomationId = "2"
                },
                new()
                {
                    Image = "Check",
                    FilterText = DateTime.Now.Year.ToString(),
                    FilterValue = DateTime.Now.Year.ToString(),
                    IsSelected = false,
                    AutomationId = "3"
                },
                new()
                {
                    Image = "Check",
                    FilterText = (DateTime.Now.Year - 1).ToString(),
                    FilterValue = (DateTime.Now.Year - 1).ToString(),
                    IsSelected = false,
                    AutomationId = "4"
                },
                new()
                {
                    Image = "Check",
                    FilterText = (DateTime.Now.Year - 2).ToString(),
                    FilterValue = (DateTime.Now.Year - 2).ToString(),
                    IsSelected = false,
                    AutomationId = "5"
                }
            };
        }
        /// <summary>
        /// Chip texts come from the cached values, not the pending popup choices. First throws if
        /// either cached value is missing from its list.
        /// </summary>
        private void GenerateFilterChipList()
        {
            var anySelectedFile = FilterFileList.First(x => x.FilterValue == _services.AppCache.State.SelectedFilesValue);
            var anySelectedDate = FilterDateList.First(x => x.FilterValue == _services.AppCache.State.SelectedDatesValue);
            FileChipText = anySelectedFile.FilterText;
            DateChipText = anySelectedDate.FilterText;
        }
        /// <summary>
        /// Any value containing a comma is sent as the combined type "ListingAndSellingAgent";
        /// other values pass through unchanged.
        /// </summary>
        private static string ConvertRequestorType(string requestorType)
        {
            return requestorType.Contains(',') ? "ListingAndSellingAgent" : requestorType;
        }
        /// <summary>
        /// Opens the same detail page as a normal tap, but with the Messages tab preselected.
        /// </summary>
        private async Task NavigateToFileCardMessagePage(FileCardListResponse item)
        {
            await FetchFileDetails(item, true);
        }   
        /// <summary>
        /// Unparsable or null strings count as 0 because TryParse leaves the out value at 0, so
        /// "5", null and "x" give 5.
        /// </summary>
        private static int AddThreeStrings(string document, string progress, string message)
        {
            int.TryParse(document, out var firstNumber);
            int.TryParse(progress, out var secondNumber);
            int.TryParse(message, out var thirdNumber);
            return firstNumber + secondNumber + thirdNumber;
        }
        /// <summary>
        /// Runs only when both the card list and a selected detail exist. It hides the total badge
        /// when the total is 0 but never sets it visible here.
        /// </summary>
        public void UpdateBadgecount()
        {
            if (CollectionList != null)
            {
                if (SelectedFileItem != null)
                {
                    UpdateFileListBadge(CollectionList.ToList(), SelectedFileItem);
                    TotalBadgeCount = UpdatedTotalBadgeCount;
                    if (TotalBadgeCount == 0)
                        TotalBadgeNotificationCountVisible = false;
                    UpdateBadgeCount(TotalBadgeCount);
                }
            }
        }
        /// <summary>
        /// Copies the three counts from the detail onto the card whose OrderRefNum equals the
        /// detail's FileNumber; that detail must have FileDetailInfo. Every card's notification
        /// count is then recomputed and capped: 50 + 40 + 20 = 110 becomes 99.
        /// </summary>
        private static void UpdateFileListBadge(List<FileCardListResponse> fileCardLists, FileCardDetailResponse? fileCardDetail = null)
        {
            foreach (var fileCardList in fileCardLists)
            {
                if (fileCardDetail != null && fileCardList.OrderRefNum == fileCardDetail.FileDetailInfo.FileNumber)
                {
                    fileCardList.ProgressCount = fileCardDetail.ProgressCount;
                    fileCardList.DocumentCount = fileCardDetail.DocumentCount;
                    fileCardList.MessageCount = fileCardDetail.MessageCount;
                }
                fileCardList.FileCardNotificationCount = AddThreeStrings(fileCardList.ProgressCount, fileCardList.DocumentCount, fileCardList.MessageCount);
                if (fileCardList.FileCardNotificationCount > 99)
                {
                    fileCardList.FileCardNotificationCount = 99;
                }
            }
        }
        #endregion
    }
}
