using System.Collections.ObjectModel;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Tests.Core;

/// <summary>
/// The parser, the input validation and the on-device calculators (the monthly payment's figures in QuoteJobTests), fed
/// as the input page feeds them: controls parsed from the shipped layouts. One class, because the parser keeps its
/// lists in static fields.
/// </summary>
public class CalculatorRulesTests
{
    private static async Task<ObservableCollection<CalculatorControl>> Layout(string calcCode)
    {
        var response = await new CalculatorService(null, null, null).GetAdditionalCalculatorDetails(calcCode);
        Assert.True(response.IsOK());
        return new ObservableCollection<CalculatorControl>(response.Data);
    }

    private static CalculatorControl Control(IEnumerable<CalculatorControl> controls, string id) => controls.Single(c => c.ControlId == id);

    private static List<string> Values(List<SectionItems> items) => items.Select(i => i.DisplayValue).ToList();

    [Fact]
    public async Task Refinance_compares_payments_and_counts_the_months_to_break_even()
    {
        var controls = await Layout("ADDCALCREFI");
        Assert.Equal("ok", InputValidationHelper.ValidateStaticCalcRefi(controls));

        var items = await NrcCalculate.Calculate(controls);

        Assert.Equal(new[] { "$1,254.00", "$1,500.00", "$1,199.00", "$300.00", "4 month(s)" }, Values(items));
    }

    [Fact]
    public async Task Rent_versus_buy_gives_the_same_result_when_run_twice()
    {
        var controls = await Layout("ADDCALCRB");
        Assert.Equal("ok", InputValidationHelper.ValidateStaticCalcRentBuy(controls));

        var first = Values(await RvbCalculateHelper.Calculate(controls));
        var second = Values(await RvbCalculateHelper.Calculate(controls));

        // Renting: 18,000 a year rising 3% for 7 years. Net = gross - tax savings - equity.
        Assert.Equal(new[] { "$137,924.00", "$147,422.00", "$26,664.00", "$138,865.00", "$-18,107.00", "$156,032.00", "$12,482.00" }, first);
        Assert.Equal(first, second);
    }

    [Fact]
    public async Task Mortgage_insurance_follows_the_loan_to_value_bands()
    {
        Assert.Equal(0, await PmiCalculator.CalculatePmi(79_000, 21_000));
        // The float cutoff lies just above 0.8, so exactly 80% pays nothing here.
        Assert.Equal(0, await PmiCalculator.CalculatePmi(80_000, 20_000));
        Assert.Equal(85_000 * 0.0032 / 12, await PmiCalculator.CalculatePmi(85_000, 15_000), 6);
        Assert.Equal(90_000 * 0.0052 / 12, await PmiCalculator.CalculatePmi(90_000, 10_000), 6);
        Assert.Equal(95_000 * 0.0078 / 12, await PmiCalculator.CalculatePmi(95_000, 5_000), 6);
        Assert.Equal(96_000 * 0.009 / 12, await PmiCalculator.CalculatePmi(96_000, 4_000), 6);
    }

    [Fact]
    public async Task Input_validation_names_the_first_required_field_that_is_empty_or_not_an_amount()
    {
        var controls = await Layout("ADDCALCMP");
        var loanAmount = Control(controls, "LoanAmount");
        var loanTerm = Control(controls, "LoanTerm");

        loanTerm.DefaultValue = "Select";
        Assert.Equal("Please select Loan term (years) ", await InputValidationHelper.ValidateInputData(controls));
        loanTerm.IsVisible = false;
        Assert.Equal("ok", await InputValidationHelper.ValidateInputData(controls));

        foreach (var wrong in new[] { "12a", "-5", "$1,000.505" })
        {
            loanAmount.DefaultValue = wrong;
            Assert.Equal("Please enter a valid Loan amount ", await InputValidationHelper.ValidateInputData(controls));
        }

        loanAmount.MaxAllowedValue = 1000;
        loanAmount.AboveLimitErrorMsg = "Too much";
        loanAmount.DefaultValue = "$1,000.50";
        Assert.Equal("Too much", await InputValidationHelper.ValidateInputData(controls));
        loanAmount.DefaultValue = "$1,000.00";
        Assert.Equal("ok", await InputValidationHelper.ValidateInputData(controls));
    }

    [Fact]
    public async Task Static_calculator_checks_report_each_broken_limit()
    {
        var rentBuy = await Layout("ADDCALCRB");
        Control(rentBuy, "PlanLive").DefaultValue = "31";
        Control(rentBuy, "BorrowAmount").DefaultValue = "$350,000.00";
        string message = InputValidationHelper.ValidateStaticCalcRentBuy(rentBuy);
        Assert.Contains("number of years you plan to be in this home", message);
        Assert.Contains("Your purchase price should be greater than or equal to your loan amount.", message);
        Assert.DoesNotContain("interest rate", message);

        var payment = await Layout("ADDCALCMP");
        Control(payment, "LoanAmount").DefaultValue = "$20,000.00";
        message = InputValidationHelper.ValidateStaticCalcMonthlyPayment(payment);
        Assert.Contains("loan amount should be greater than $20000", message);
        Assert.DoesNotContain("cannot be greater than the expected sales price", message);

        var refinance = await Layout("ADDCALCREFI");
        Control(refinance, "NewLoanInterest").DefaultValue = "51.00%";
        Assert.Equal("Your new interest rate value should be greater than 0% and less than 51%.", InputValidationHelper.ValidateStaticCalcRefi(refinance));
    }

    [Fact]
    public void Amounts_are_shown_with_symbol_grouping_and_braces_and_read_back_without_them()
    {
        Assert.Equal("$1,500.00", CalculatorDataParser.ParseNumericValue("1500", "$"));
        Assert.Equal("3.25%", CalculatorDataParser.ParseNumericValue("3.246%", "%"));
        Assert.Equal("$(1,500.00)", CalculatorDataParser.ParseNumericValue("(1500)", "$"));
        Assert.Equal("(2.50)%", CalculatorDataParser.ParseNumericValue("(2.5)", "%"));
        Assert.Equal("n/a", CalculatorDataParser.ParseNumericValue("n/a", "$"));

        Assert.Equal("1234.50", CalculatorDataParser.RemoveSymbol("$1,234.50"));
        Assert.Equal("1,234", CalculatorDataParser.RemoveSymbol("$1,234", true));

        Assert.Equal("1,234,567", RvbCalculateHelper.CommasDecimals("1234567"));
        Assert.Equal("-1,234", RvbCalculateHelper.CommasDecimals("-1234"));
        Assert.Equal("-123", RvbCalculateHelper.CommasDecimals("-123"));
        Assert.Equal("12", RvbCalculateHelper.CommasDecimals("12.5"));
    }

    [Fact]
    public void A_server_layout_splits_additional_fields_and_lets_choices_fill_hide_and_narrow_other_fields()
    {
        const string json = """
        {"Message":{"Body":{"Calculator":{"Code":"C1","AnnualTaxConfigJSON":{"States":[]},"InputData":[
          {"UiType":"dropdown","FieldName":"HasHoa","FieldDescription":"HOA","ValidValues":["Yes","No"],"DefaultValue":"No","Required":true,
           "VisibilityControls":["HoaDues"],
           "OnValueChanged":[{"SelectedValue":["No"],"HideControl":["HoaDues"]},
                             {"SelectedValue":["Yes"],"SetDefaultValue":[{"FieldName":"HoaDues","DefaultValue":"100"}]}]},
          {"UiType":"formattedEditTextSpecial","FieldName":"HoaDues","FieldDescription":"Dues","FieldType":"Currency","DefaultValue":"0"},
          {"UiType":"dropdown","FieldName":"State","FieldDescription":"State","ValidValues":["CA","NY"],"DefaultValue":"CA"},
          {"UiType":"dropdown","FieldName":"County","FieldDescription":"County",
           "ValidValues":{"Type":"LookUp","LookupKey":["State"],"LookUpList":[{"LookupKeyValue":"CA","ValueList":["Alameda","Kern"]},{"LookupKeyValue":"NY","ValueList":["Kings"]}]}},
          {"UiType":"switch","FieldName":"Notes","FieldDescription":"Notes","IsAdditionalField":true}
        ]}}}}
        """;

        var (controls, additional, states) = CalculatorDataParser.ParseJson(json);

        Assert.Equal(new[] { "HasHoa", "HoaDues", "State", "County" }, controls.Select(c => c.ControlId));
        Assert.Equal("Notes", Assert.Single(additional).ControlId);
        Assert.Equal("No", additional[0].DefaultValue);
        Assert.Empty(states);
        Assert.Equal("HOA *", Control(controls, "HasHoa").Title);
        var dues = Control(controls, "HoaDues");
        Assert.False(dues.IsVisible);
        Assert.Equal("$0.00", dues.DefaultValue);
        var county = Control(controls, "County");
        Assert.Equal(new[] { "Alameda", "Kern" }, county.ControlValues);
        Assert.Equal("Alameda", county.DefaultValue);

        var hasHoa = Control(controls, "HasHoa");
        hasHoa.DefaultValue = "Yes";
        CalculatorDataParser.UpdateImpactedFields(hasHoa);
        Assert.True(dues.IsVisible);
        Assert.Equal("$100.00", dues.DefaultValue);

        var state = Control(controls, "State");
        state.DefaultValue = "NY";
        CalculatorDataParser.UpdateImpactedFields(state);
        Assert.Equal(new[] { "Kings" }, county.ControlValues);
        Assert.Equal("Kings", county.DefaultValue);
    }
}
