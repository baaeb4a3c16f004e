using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Models.Models;
using Xunit;

namespace PowerSnap.Tests.Jobs.Email;

/// <summary>The quote email's inputs as CalculatorDataParser writes them for EmailResultWebApi.</summary>
public class EmailRulesTests
{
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
}
