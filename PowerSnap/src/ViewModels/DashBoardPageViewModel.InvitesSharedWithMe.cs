/*
 * Turns a shared-with-me service response into view-model state, choosing a path by searching the
 * raw response text for key names. A pending-invites payload fills the invite list and opens the
 * access-code popup. Any other payload is read as file cards that are sorted, badged, partly
 * shown, numbered and opened in the files tab.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using PowerSnap.Helpers;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using MoreLinq;
namespace PowerSnap.ViewModels
{
    public partial class DashBoardPageViewModel : ViewModelBase, IQueryAttributable
    {
        private async Task HandleInvitesSharedWithMe(ServiceResponse<(dynamic, Error)> teamsPendingListResponse)
        {
            SharedFilesListRequest = new List<FilesSharedInfo>();
            // A plain substring check on the response text; without the key,
            // SharedFilesListRequest stays the empty list set above.
            if (teamsPendingListResponse.Data.Item1.Contains("FilesSharedInfo"))
            {
                SharedFilesListRequest = JsonSerializer.Deserialize<ResponseInfo<TeamsPendingInviteList>>(teamsPendingListResponse.Data.Item1).Message.Body.FilesSharedInfo;

            }
            // The invite path and the file-card path exclude each other, so a response with
            // invites leaves FileList and CollectionList unchanged.
            if (teamsPendingListResponse.Data.Item1.Contains("PendingInvites"))
            {
                TeamsPendingInviteList = new List<TeamsPendingInvite>();
                TeamsPendingInviteList = JsonSerializer.Deserialize<ResponseInfo<TeamsPendingInviteList>>(teamsPendingListResponse.Data.Item1).Message.Body.PendingInvites;
                await ShowTeamsAccessCodePopup();
            }
            else
            {
                var filesSharedResult = JsonSerializer.Deserialize<ResponseInfo<List<FileCardListResponse>>>(teamsPendingListResponse.Data.Item1).Message.Body;
                FileList = SortByStatus(filesSharedResult);
                // The badge is computed from the deserialized list as received, not the sorted
                // FileList.
                UpdateFileListBadge(filesSharedResult);

                // Only the first collectionsize cards are shown: with 20 and 50 files, 20 are
                // listed while FileList keeps all 50.
                CollectionList = new ObservableCollection<FileCardListResponse>(FileList.Take(collectionsize).ToList());
                await Task.Delay(10);
                IsCollectionViewVisible = true;
                await Task.Delay(10);
                CollectionListCount = 0;
                if (this.CollectionList.Count > 0)
                {

                    foreach (FileCardListResponse f in CollectionList)
                    {

                        // Cards are numbered in display order, so three cards get "0", "1" and
                        // "2", and the counter ends at 3.
                        f.AutomationId = CollectionListCount.ToString();
                        CollectionListCount++;
                    }
                }

                SwitchToFilesTab();

                ViewModelBase.TrackEventDetails("files_tab", "Redirected to file card page", null, null);
            }
        }
    }
}
