using PowerSnap.Helpers;
using PowerSnap.Host;
using PowerSnap.ViewModels;
using Renvetor.ElneLia.Mobile.Models.Models;
using Xunit;

namespace PowerSnap.Tests.Jobs.Calculators;

/// <summary>
/// J5-J9: the dashboard's quotes and calculators, run from the app's start by a user who has just signed up with
/// Lakeshore Title (its calculators: Buyer Estimate, Seller Net Sheet, Monthly Payment, Rent vs Buy).
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class QuoteJobTests
{
    [Fact]
    public async Task DashboardOpensTheSampleQuoteAndListsTheCompanysCalculators()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();

        session.Do("tap SampleQuoteOutPagePageClickedCommand");
        Assert.Equal("SampleQuoteOutputPage", session.PageName());
        // A new user has no quote: the sample's figures ship with the app.
        var shown = Phone.Run(() => Shell.Current.CurrentPage.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList());
        Assert.Contains("Est. Sales Price $300,000.00", shown);
        Assert.Contains("$71,915.00", shown);
        session.Do("back");

        session.Do("tap ViewCalculatorCommand");
        var menu = session.Do("page");
        Assert.Contains("MultipleInputSectionPopup", menu);
        foreach (var calculator in new[] { "Buyer Estimate", "Seller Net Sheet", "Monthly Payment", "Rent vs Buy" })
        {
            Assert.Contains($"button: [{calculator}]", menu);
        }

        // The phone's back leaves a popup shown; once its own cross closes it, the menu opens again.
        session.Do("back");
        Assert.Contains("MultipleInputSectionPopup", session.Do("page"));
        session.Do("tap \\uf00d");
        Assert.DoesNotContain("MultipleInputSectionPopup", session.Do("page"));
        session.Do("tap ViewCalculatorCommand");
        Assert.Contains("MultipleInputSectionPopup", session.Do("page"));

        // A calculator that the company has since withdrawn on the server: the server's refusal is shown.
        lock (session.Server.Lock)
        {
            session.Server.Company("LKT")["Calculators"].AsArray().RemoveAt(0);
        }
        session.Do("tap Buyer Estimate");
        Assert.Contains("text: No Data", session.Do("page"));
    }

    [Fact]
    public async Task ServerCalculatorRefusesAMissingStateThenComputesEveryScenarioWithTheLookedUpTax()
    {
        await using var session = await JobSession.StartAsync();
        lock (session.Server.Lock)
        {
            var states = session.Server.Company("LKT")["States"].AsArray();
            states.Add(new System.Text.Json.Nodes.JsonObject { ["StateCode"] = "VA", ["StateName"] = "Virginia" });
            states.Add(new System.Text.Json.Nodes.JsonObject { ["StateCode"] = "WV", ["StateName"] = "West Virginia" });
        }
        session.SignUp();
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Buyer Estimate");

        session.Do("tap DoCalculateCommand");
        Assert.Contains("text: Please select State", session.Do("page"));
        session.Do("tap OK");

        // The address search takes the code of the state chosen, not of one listed before it whose name it contains.
        Pick("State", "West Virginia");
        session.Do("set PropertySearchText 100 Main");
        Assert.Contains("StateCode = \"WV\"", session.Do("page"));

        Pick("State", "Illinois");
        session.Do("set PropertySearchText 1200 Lake");
        session.Do("tap 1200 N Lake Shore Dr, Chicago, IL -60610");
        Assert.Equal("$8,610.00", Control("AnnualTaxes").DefaultValue);
        Assert.Equal("1200 N Lake Shore Dr, Chicago, IL -60610", Control("PropertyAddress").DefaultValue);

        session.Do("tap DoCalculateCommand");
        Assert.Equal("CalculatorOutputPage", session.PageName());
        var output = Phone.Run(() => (CalculatorOutputPageViewModel)Shell.Current.CurrentPage.BindingContext);
        Assert.Equal(new[] { "Standard Owner Policy", "Enhanced Owner Policy" }, output.CustomScrollableHeaderList.Select(h => h.Header));
        Assert.Same(output.CalculatorOutputResponse.OutputData[0].SectionItems, output.FinalCalcOutputData);

        // The other scenario's tab shows its figures (the spinner over the page does not reload the first one).
        session.Do("tap HeaderItemTappedCommand Enhanced Owner Policy");
        Assert.Same(output.CalculatorOutputResponse.OutputData[1].SectionItems, Phone.Run(() => output.FinalCalcOutputData));
        Assert.NotEqual(output.CalculatorOutputResponse.OutputData[0].SectionItems.DisplayValue, output.FinalCalcOutputData.DisplayValue);

        session.Do("tap CompareAllCommand");
        Assert.Equal("CompareCalculatorOutputPage", session.PageName());
        Assert.Contains(output.ListOfCompareHeader, c => c.ItemName == "Title Charges" && c.Values.Count == 2);
    }

    [Fact]
    public async Task SellerNetSheetAsksForTheCommissionsOnceRefusesAWrongOneAndCalculatesWithThem()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Seller Net Sheet");
        Assert.Equal("SetCommissionPage", session.PageName());

        session.Do("set SellersCommissionValue 3.125");
        session.Do("tap NextButtonTappedCommand");
        Assert.Contains("text: Enter valid Seller's Commission Value", session.Do("page"));
        session.Do("tap OK");

        session.Do("tap SellersCommissionFocusedCommand");
        session.Do("set SellersCommissionValue 2.5");
        session.Do("tap SellersCommissionUnfocusedCommand");
        session.Do("tap NextButtonTappedCommand");
        Assert.Equal("InputPage", session.PageName());
        Assert.Equal("2.50", Control("SellerCommission").DefaultValue);
        Assert.Equal("2.50", session.Server.Users.Values.Single()["SellerCommission"].GetValue<string>());

        Pick("State", "Illinois");
        session.Do("tap DoCalculateCommand");
        var items = Phone.Run(() => ((CalculatorOutputPageViewModel)Shell.Current.CurrentPage.BindingContext).FinalCalcOutputData.SubItems
            .SelectMany(i => i.SubItems ?? new List<SectionItems>()).ToList());
        Assert.Equal("$8,750.00", items.Single(i => i.DisplayName == "Listing Agent Commission").DisplayValue);
        session.Do("tap GoToPreviousPageCommand");
        session.Do("tap Exit");

        // Saved once, the commissions are not asked for again.
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Seller Net Sheet");
        Assert.Equal("InputPage", session.PageName());
    }

    [Fact]
    public async Task MonthlyPaymentIsComputedOnThePhoneAndAnEmptyInputIsRefused()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Monthly Payment");

        var loan = Control("LoanAmount").DefaultValue;
        Phone.Run(() => Control("LoanAmount").DefaultValue = "");
        session.Do("tap DoCalculateCommand");
        Assert.Contains("text: Please enter Loan amount", session.Do("page"));
        session.Do("tap OK");

        Phone.Run(() => Control("LoanAmount").DefaultValue = loan);
        session.Do("tap DoCalculateCommand");
        Assert.Equal("StaticCalcOutputPage", session.PageName());
        // 240,000 at 6% over 30 years: principal and interest, mortgage insurance (a loan of exactly 80% of the price
        // still pays it), insurance, tax, dues and the total.
        var items = Phone.Run(() => ((StaticCalcOutputPageViewModel)Shell.Current.CurrentPage.BindingContext).CalculatorOutputData.SectionItems.SubItems);
        Assert.Equal(new[] { "$1,438.00", "$64.00", "$300.00", "$100.00", "$0.00", "$1,902.00" }, items.Select(i => i.DisplayValue));
    }

    [Fact]
    public async Task SavedQuoteIsListedATakenNameIsRefusedAndReopenedQuoteIsEditedOverwrittenAndDeleted()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        CalculateBuyerEstimate(session);
        Save(session, "Lake house");
        Assert.Equal(new[] { "Lake house" }, SavedQuotes().Select(q => q.QuoteName));

        // Another quote under the same name (whatever its case) is refused.
        CalculateBuyerEstimate(session);
        session.Do("tap SaveQuoteClickedCommand");
        session.Do("set QuoteInputResult lake house");
        session.Do("tap OkButton");
        Assert.Contains("text: This name has already been assigned to a past quote.", WaitForPopup(session));
        session.Do("tap OK");
        session.Do("tap GoToPreviousPageCommand");
        session.Do("tap Exit");

        // The quote reopens with its results and its inputs, is recalculated and saved under its own name: the server
        // asks, the user confirms.
        session.Do("tap SavedQuoteCardTappedCommand " + SavedQuotes().Single().QuoteId);
        Assert.Equal("CalculatorOutputPage", session.PageName());
        var results = Phone.Run(() => ((CalculatorOutputPageViewModel)Shell.Current.CurrentPage.BindingContext).FinalCalcOutputData.DisplayValue);
        Assert.StartsWith("$", results);
        session.Do("tap EditCriteriaCommand");
        Assert.Equal("InputPage", session.PageName());
        Assert.Equal("Illinois", Control("State").DefaultValue);
        Phone.Run(() => Control("SalesPrice").DefaultValue = "$350,000.00");
        session.Do("tap DoCalculateCommand");
        var edited = Phone.Run(() => ((CalculatorOutputPageViewModel)Shell.Current.CurrentPage.BindingContext).FinalCalcOutputData.DisplayValue);
        Assert.NotEqual(results, edited);
        session.Do("tap SaveQuoteClickedCommand");
        session.Do("tap OkButton");
        Assert.Contains("text: Would you like to overwrite your existing quote?", session.Do("page"));
        session.Do("tap OkButton");
        Assert.Contains("text: Your quote has been successfully saved", WaitForPopup(session));
        session.Do("tap OK");

        Assert.Equal("DashBoardPage", session.PageName());
        var quote = Assert.Single(SavedQuotes());
        Assert.Equal(("Lake house", "$350,000.00"), (quote.QuoteName, quote.Price));

        session.Do("tap MoreOptionTappedCommand Lake house");
        session.Do("tap Delete");
        Assert.Contains("text: Delete Quote?", session.Do("page"));
        session.Do("tap Delete");
        Assert.Empty(SavedQuotes());

        // A name with quotation marks is listed as it was typed.
        CalculateBuyerEstimate(session);
        Save(session, "The \"North\" lot");
        Assert.Equal(new[] { "The \"North\" lot" }, SavedQuotes().Select(q => q.QuoteName));
    }

    internal static void CalculateBuyerEstimate(JobSession session)
    {
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Buyer Estimate");
        Pick("State", "Illinois");
        session.Do("tap DoCalculateCommand");
        Assert.Equal("CalculatorOutputPage", session.PageName());
    }

    internal static void Save(JobSession session, string name)
    {
        session.Do("tap SaveQuoteClickedCommand");
        session.Do("set QuoteInputResult " + name);
        session.Do("tap OkButton");
        Assert.Contains("text: Your quote has been successfully saved", WaitForPopup(session));
        session.Do("tap OK");
        Assert.Equal("DashBoardPage", session.PageName());
    }

    /// <summary>The alert that the app shows a second after a save.</summary>
    private static string WaitForPopup(JobSession session)
    {
        for (var i = 0; i < 30 && !session.Do("page").Contains("MessageAlertOkView"); i++)
        {
            Thread.Sleep(100);
        }
        return session.Do("page");
    }

    /// <summary>
    /// A value picked in a picker of the input page, as the user picks it (under load the calculator's inputs come a
    /// moment after its page).
    /// </summary>
    internal static void Pick(string controlId, string value)
    {
        for (var tries = 0; ; tries++)
        {
            var picker = Phone.Run(() => Shell.Current.CurrentPage.GetVisualTreeDescendants().OfType<Picker>()
                .FirstOrDefault(p => (p.BindingContext as CalculatorControl)?.ControlId == controlId));
            if (picker != null)
            {
                Phone.Run(() => picker.SelectedItem = value);
                return;
            }
            Assert.True(tries < 30, $"no {controlId} picker after 15 seconds");
            Thread.Sleep(500);
        }
    }

    /// <summary>An input of the input page shown (typing into its entry sets its value).</summary>
    private static CalculatorControl Control(string controlId)
    {
        return Phone.Run(() => ((InputPageViewModel)Shell.Current.CurrentPage.BindingContext).InputControls.First(c => c.ControlId == controlId));
    }

    private static List<Quotes> SavedQuotes()
    {
        return Phone.Run(() => ServiceHelper.GetService<DashBoardPageViewModel>().QuotesList.ToList());
    }
}
