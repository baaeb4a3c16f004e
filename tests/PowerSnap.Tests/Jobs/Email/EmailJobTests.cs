using PowerSnap.Host;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;
using Xunit;

namespace PowerSnap.Tests.Jobs.Email;

/// <summary>J10 and J17 from the dashboard of a signed-up user: email a quote, email the company's additional documents.</summary>
[Collection("POWERSNAP_SERVER")]
public class EmailJobTests
{
    [Fact]
    public async Task AdditionalDocumentsGoToAPhoneContactAndATypedAddressOnceABadAddressIsRemoved()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();

        session.Do("tap DashBoardMoreTappedCommand");
        session.Do("tap Additional Documents");
        session.Do("tap AttachTappedCommand");
        session.Do("tap AttachedDocCellTemplatePdfBoxView1");
        session.Do("tap ATTACH");
        Assert.Contains("AttachDocuments = [1] DocInfo { Code=LKT-WIRE", session.Do("page"));

        session.Do("tap OpenContactCommand");
        PickContact("Alice Moreno");
        session.Do("tap ADD");
        session.Do("set ChipText not-an-address");
        session.Do("tap EmailIdEnterUnfocusedCommand");
        session.Do("set MessageValue The wire fraud advisory, as promised.");
        session.Do("tap SendButtonTappedCommand");
        Assert.Contains("Please make sure all email addresses are valid.", session.Do("page"));
        session.Do("tap OK");

        session.Do("tap DismissSelectedContactCommand not-an-address");
        session.Do("set ChipText buyer@example.com");
        session.Do("tap EmailIdEnterUnfocusedCommand");
        session.Do("tap SendButtonTappedCommand");
        var shared = session.Do("page");
        Assert.Contains("Document Shared!", shared);
        Assert.Contains("buyer@example.com", shared);
        Assert.Contains("alice.moreno@example.com", shared);
        session.Do("tap Exit");
        Assert.Equal("DashBoardPage", session.PageName());
    }

    /// <summary>Taps the row of the phone's contact list popup that shows the name.</summary>
    private static void PickContact(string name)
    {
        Phone.Run(() =>
        {
            var popup = MopupService.Instance.PopupStack.OfType<EmailContactListPopup>().Last();
            popup.ContactSelectedCommand.Execute(popup.FilteredEmailList.First(c => c.Name == name));
        });
    }
}
