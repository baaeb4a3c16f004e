using System.Reflection;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Models.Models;
using Xunit;

namespace PowerSnap.Tests.Jobs.Email;

/// <summary>
/// The rules the quote email rests on: the recipients, subject and message the page refuses, and the inputs and outputs
/// as CalculatorDataParser writes them for EmailResultWebApi.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class EmailRulesTests
{
    /// <summary>Column headers: the default ones, and Lakeshore's own, one set for each kind of estimate and state.</summary>
    private static readonly ColSpan Headers = new ColSpan
    {
        Company = new List<CompanyEmailConfig>
        {
            new CompanyEmailConfig { CompanyCode = "", Header = new List<HeaderEmail> { new HeaderEmail { DisplayMode = "Default" } } },
            new CompanyEmailConfig
            {
                CompanyCode = "LKT", FilterKeyFormat = "showInLeFormat_State",
                Header = new List<HeaderEmail>
                {
                    new HeaderEmail { FilterKey = "GFE_Illinois", DisplayMode = "GFE, Illinois" },
                    new HeaderEmail { FilterKey = "LE_Illinois", DisplayMode = "LE, Illinois" }
                }
            }
        }
    };

    [Fact]
    public void QuoteEmailInputsKeepTheShownFieldsWithoutMarksAndPercentagesWithoutTheirSymbol()
    {
        var inputs = new List<CalculatorControl>
        {
            new CalculatorControl { Title = "Sales Price *", DefaultValue = "$300,000.00", Symbol = "$", ShowInOutput = true, IsVisible = true },
            new CalculatorControl { Title = "Buyer Agent Commission", DisplayTitle = "Buyer Commission", DefaultValue = "3%", Symbol = "%", ShowInOutput = true, IsVisible = true },
            new CalculatorControl { Title = "State *", DefaultValue = "IL", ShowInOutput = true, IsVisible = true },
            new CalculatorControl { Title = "Hidden", DefaultValue = "1", ShowInOutput = true, IsVisible = false },
            new CalculatorControl { Title = "Not in output", DefaultValue = "2", ShowInOutput = false, IsVisible = true }
        };

        var email = CalculatorDataParser.ConvertInputValuesForEmail(inputs);

        Assert.Equal(new[] { "Sales Price :$300,000.00", "Buyer Commission %:3", "State :IL" },
            email.Select(x => $"{x.FieldName}:{x.Value}"));
    }

    [Theory]
    [InlineData("", "Courtesy of Ada Byron", "Hello", "Please enter an email.")]
    [InlineData("buyer@example.com;not-an-address;", "Courtesy of Ada Byron", "Hello", "Please make sure all email addresses are valid.")]
    [InlineData("buyer@example.com;", " ", "Hello", "Please enter a subject.")]
    [InlineData("buyer@example.com;", "Courtesy of Ada Byron", "", "Please enter a brief message.")]
    [InlineData("buyer@example.com,\r\nalice.moreno@example.com;", "Courtesy of Ada Byron", "Hello", null)]
    [InlineData("buyer@example.travel;", "Courtesy of Ada Byron", "Hello", null)]
    public async Task QuoteEmailIsRefusedWithoutValidRecipientsASubjectOrAMessage(string to, string subject, string message, string expected)
    {
        var alerts = DispatchProxy.Create<IPopupInputService, Alerts>();
        var phone = IPlatformApplication.Current;
        IPlatformApplication.Current = new PhoneApp(alerts);
        try
        {
            var page = new EmailQuotePageViewModel(null, JobSession.Settings()) { EmailIdValue = to, SubjectValue = subject, MessageValue = message };

            var valid = await (Task<bool>)typeof(EmailQuotePageViewModel).GetMethod("ValidateFields", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);

            Assert.Equal(expected == null, valid);
            Assert.Equal(expected, ((Alerts)(object)alerts).Shown.SingleOrDefault());
        }
        finally
        {
            IPlatformApplication.Current = phone;
        }
    }

    [Theory]
    [InlineData("LKT", 2, "LE, Illinois")]    // the company's own headers, picked by its filter key
    [InlineData("SSS", 2, "Default")]         // a company without headers of its own takes the default ones
    [InlineData("LKT", 1, null)]              // one scenario has no column headers
    public void QuoteEmailOutputsTakeTheCompanysColumnHeadersForTheKindOfEstimateAndTheState(string companyCode, int scenarios, string expected)
    {
        var inputs = new List<CalculatorControl> { new CalculatorControl { ControlId = "State", DefaultValue = "Illinois" } };

        var email = CalculatorDataParser.ConvertOutputValuesForEmail(Output(scenarios), Headers, companyCode, inputs, "Yes");

        Assert.Equal(expected, email.Headers.SingleOrDefault()?.DisplayMode);
    }

    [Fact]
    public void QuoteEmailOutputsPutEachLineOfEveryScenarioSideBySideWithTheTotalFirstAndLast()
    {
        var email = CalculatorDataParser.ConvertOutputValuesForEmail(Output(2), Headers, "SSS", new List<CalculatorControl>(), "No");

        Assert.Equal(new[]
        {
            "Block: N Cash to Close=$71,915.00|$72,042.50",
            "Block: N Settlement Fee=$495.00|$495.00",
            "List: Y Title Charges=$1,885.00|$2,012.50 / N Owner Policy=$1,275.00|$1,402.50 / N Lender Policy=$610.00|$610.00",
            "Block: N Cash to Close=$71,915.00|$72,042.50"
        }, email.Body.FeeGroup.Select(g => $"{g.Type}: " + string.Join(" / ", g.FieldRow.Select(r =>
            $"{r.Header} {r.Field[0].DisplayName}=" + string.Join("|", r.Field.Select(f => f.DisplayValue))))));
        Assert.Equal((3, "Estimates only."), (email.Body.MaxColNumber, email.Body.Disclaimer));
    }

    /// <summary>A buyer estimate's results as the server sends them, its first scenarios of two.</summary>
    private static CalculatorOutputResponse Output(int scenarios)
    {
        static SectionItems Item(string name, string value, params SectionItems[] subItems) =>
            new SectionItems { DisplayName = name, FieldName = name.Replace(" ", ""), DisplayValue = value, SubItems = subItems.Length > 0 ? subItems.ToList() : null };

        var all = new[]
        {
            Item("Cash to Close", "71915", Item("Settlement Fee", "495"), Item("Title Charges", "1885", Item("Owner Policy", "1275"), Item("Lender Policy", "610"))),
            Item("Cash to Close", "72042.5", Item("Settlement Fee", "495"), Item("Title Charges", "2012.5", Item("Owner Policy", "1402.5"), Item("Lender Policy", "610")))
        };
        return new CalculatorOutputResponse
        {
            Disclaimer = "Estimates only.",
            OutputData = all.Take(scenarios).Select(s => new OutputFields { SectionHeader = "Scenario", SectionItems = s }).ToList()
        };
    }

    /// <summary>The app's alerts, each message kept and answered OK.</summary>
    public class Alerts : DispatchProxy
    {
        public List<string> Shown { get; } = new List<string>();

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Shown.Add((string)args[1]);
            return Task.FromResult("OK");
        }
    }

    /// <summary>The app's services as the view models look them up, the alerts alone.</summary>
    private sealed class PhoneApp(IPopupInputService alerts) : IPlatformApplication, IServiceProvider
    {
        public IServiceProvider Services => this;

        public IApplication Application => null;

        public object GetService(Type serviceType) => serviceType == typeof(IPopupInputService) ? alerts : null;
    }
}
