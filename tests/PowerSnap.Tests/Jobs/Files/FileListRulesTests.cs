using System.Collections.ObjectModel;
using System.Reflection;
using PowerSnap.ViewModels;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Xunit;

namespace PowerSnap.Tests.Jobs.Files;

/// <summary>The rules the Files tab's list rests on: the order of the cards by status, and each card's badge.</summary>
public class FileListRulesTests
{
    private static object Call(string name, params object[] arguments)
    {
        return typeof(DashBoardPageViewModel).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, arguments);
    }

    [Fact]
    public void CardsAreOrderedOpenThenClosedThenCancelledAndUnknownStatusesDropped()
    {
        var cards = new[] { "Cancelled", "Closed", "Open", "Expired", "Completed", "Pending", "Declined", "Unknown" }
            .Select((status, n) => new FileCardListResponse { OrdStatus = status, OrderRefNum = n.ToString() })
            .ToList();

        var sorted = (ObservableCollection<FileCardListResponse>)Call("SortByStatus", cards);

        Assert.Equal(new[] { "Open", "Pending", "Closed", "Completed", "Cancelled", "Expired", "Declined" }, sorted.Select(c => c.OrdStatus));
    }

    [Theory]
    [InlineData("2", "3", "1", null, 6)]
    [InlineData("60", "30", "20", null, 99)]
    [InlineData(null, "x", "4", null, 4)]
    [InlineData("2", "3", "1", "0", 1)]
    public void CardBadgeSumsItsCountsUpTo99AndTakesTheViewedFilesCounts(string documents, string progress, string messages, string viewedDocumentsAndProgress, int badge)
    {
        var card = new FileCardListResponse { OrderRefNum = "LKT-24001", DocumentCount = documents, ProgressCount = progress, MessageCount = messages };
        var viewed = viewedDocumentsAndProgress == null ? null : new FileCardDetailResponse
        {
            FileDetailInfo = new Renvetor.ElneLia.Mobile.Models.Models.FileDetail { FileNumber = "LKT-24001" },
            DocumentCount = viewedDocumentsAndProgress,
            ProgressCount = viewedDocumentsAndProgress,
            MessageCount = messages
        };

        Call("UpdateFileListBadge", new List<FileCardListResponse> { card }, viewed);

        Assert.Equal(badge, card.FileCardNotificationCount);
    }

    [Theory]
    [InlineData("120", "0", null, 99, null, null)]
    [InlineData("3", "1", "2", 3, 1, 2)]
    public void FileTabsShowTheDetailCountsUpTo99AndNoBadgeForNone(string documents, string progress, string messages, int? documentsBadge, int? progressBadge, int? messagesBadge)
    {
        var dashboard = (DashBoardPageViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DashBoardPageViewModel));
        var detail = new FileCardDetailResponse { DocumentCount = documents, ProgressCount = progress, MessageCount = messages };

        typeof(DashBoardPageViewModel).GetMethod("UpdateFileDetailBadge", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dashboard, new object[] { detail });

        var badges = dashboard.FileDetailsHeader.ToDictionary(h => h.Header, h => h.BadgeCount);
        Assert.Equal(new int?[] { null, null, documentsBadge, messagesBadge, progressBadge },
            new[] { "File Information", "Contacts", "Documents", "Messages", "Progress" }.Select(h => badges[h]));
    }
}
