using PowerSnap.Host;
using PowerSnap.Tests.Jobs.Calculators;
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

        Address(session, "The wire fraud advisory, as promised.");
        session.Do("tap SendButtonTappedCommand");
        var shared = session.Do("page");
        Assert.Contains("Document Shared!", shared);
        Assert.Contains("buyer@example.com", shared);
        Assert.Contains("alice.moreno@example.com", shared);
        session.Do("tap Exit");
        Assert.Equal("DashBoardPage", session.PageName());
    }

    [Fact]
    public async Task QuoteIsMailedWithItsInputsAndOutputsFromTheOutputPageAndFromTheSavedQuotesMenu()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(printed));
        try
        {
            QuoteJobTests.CalculateBuyerEstimate(session);
            session.Do("tap ViewMoreCommand");
            session.Do("tap Email");
            Address(session, "Here is the estimate.");
            Assert.Contains("SelectedContactList = [2]", session.Do("page"));
            session.Do("tap SendButtonTappedCommand");
            Assert.Contains("Your email has been sent.", session.Do("page"));
            session.Do("tap OK");
            Assert.Equal("CalculatorOutputPage", session.PageName());

            QuoteJobTests.Save(session, "Lake house");
            session.Do("tap MoreOptionTappedCommand Lake house");
            session.Do("tap Email");
            session.Do("set ChipText seller@example.com");
            session.Do("tap EmailIdEnterUnfocusedCommand");
            session.Do("set MessageValue The saved quote.");
            session.Do("tap SendButtonTappedCommand");
            Assert.Contains("Your email has been sent.", session.Do("page"));
            session.Do("tap OK");
            Assert.Equal("DashBoardPage", session.PageName());
        }
        finally
        {
            Console.SetOut(console);
        }

        var mails = printed.ToString().Split("Mail to ").Skip(1).ToList();
        Assert.Equal(2, mails.Count);
        Assert.StartsWith("buyer@example.com;alice.moreno@example.com\n  Subject: Courtesy of Ada Byron\n  Message: Here is the estimate.", mails[0]);
        Assert.StartsWith("seller@example.com\n", mails[1]);
        Assert.All(mails, mail => Assert.Contains("  Sales Price: $300,000.00\n", mail));
        Assert.All(mails, mail => Assert.Contains("  = Estimated Cash to Close: $71,915.00 | $72,042.50\n", mail));
    }

    /// <summary>
    /// Addresses the mail on the page shown to a phone contact and a typed address: a bad one typed first is refused at
    /// send and removed.
    /// </summary>
    private static void Address(JobSession session, string message)
    {
        session.Do("tap OpenContactCommand");
        session.Do("type Search Contact zzz");
        Assert.Contains("text: No Contacts", session.Do("page"));
        session.Do("type Search Contact Alice");
        PickContact("Alice Moreno");
        session.Do("tap ADD");
        session.Do("set ChipText not-an-address");
        session.Do("tap EmailIdEnterUnfocusedCommand");
        session.Do("set MessageValue " + message);
        session.Do("tap SendButtonTappedCommand");
        Assert.Contains("Please make sure all email addresses are valid.", session.Do("page"));
        session.Do("tap OK");

        session.Do("tap DismissSelectedContactCommand not-an-address");
        session.Do("set ChipText buyer@example.com");
        session.Do("tap EmailIdEnterUnfocusedCommand");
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
