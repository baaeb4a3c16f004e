/*
 * Turns seven entered mortgage values into six formatted monthly figures. It computes principal
 * and interest with the standard amortization formula, an insurance premium chosen by the
 * loan-to-price ratio, and monthly shares of tax, hazard insurance and dues. Each figure is
 * floored to whole dollars, then passed through RvbCalculateHelper.CommasDecimals and
 * CalculatorDataParser.ParseNumericValue with "$". The total is summed from unfloored parts before
 * it is floored, so it can exceed the sum of the displayed items by a few dollars.
 */
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.ObjectModel;

namespace Renvetor.ElneLia.Mobile.Core.Helpers;

public static class MpcCalculate
{
    public static Task<List<SectionItems>> Calculate(ObservableCollection<CalculatorControl> inputList)
    {
        // Each lookup uses First, so if any of these control ids is missing,
        // InvalidOperationException is thrown before any calculation runs.
        var loanTerm = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("LoanTerm", StringComparison.Ordinal)).DefaultValue);
        var loanInt = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("ExpLoanInterest")).DefaultValue);
        var salesPrice = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("SalesPrice")).DefaultValue);
        var loanAmount = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("LoanAmount")).DefaultValue);
        var annTax = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("AnnualPropTaxes")).DefaultValue);
        var hazInsurance = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("HazardIns")).DefaultValue);
        var assoDues = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("AssoDues")).DefaultValue);

        var calSalesPrice = Math.Truncate(Convert.ToDouble(salesPrice));
        var calLoanAmount = Math.Round(Convert.ToDouble(loanAmount), 0, MidpointRounding.AwayFromZero);
        var calAnnTax = Math.Truncate(Convert.ToDouble(annTax));
        var calHazPolicy = Math.Truncate(Convert.ToDouble(hazInsurance));
        var calAssoDues = Math.Truncate(Convert.ToDouble(assoDues));

        // This loan-to-price ratio picks the insurance bracket, e.g. 180000 / 200000 = 0.9.
        var calPercentLoan = Convert.ToDouble(calLoanAmount) / Convert.ToDouble(calSalesPrice);

        var pmiFlag = true;
        const double cutoffPercent = 0.8;
        double monthMip = 0;

        // Ratios below 0.8 carry no insurance and leave monthMip at 0, while a ratio of exactly
        // 0.8 still falls into the first bracket.
        if (calPercentLoan < cutoffPercent)
        {
            pmiFlag = false;
        }

        if (pmiFlag)
        {
            // Each bracket includes its upper bound, so 0.9 takes 0.0052 rather than 0.0078,
            // giving 180000 × 0.0052 / 12 = 78 a month. Anything above 0.95 takes 0.009.
            if (calPercentLoan < 0.85 || calPercentLoan == 0.85)
            {
                monthMip = 0.0032;
            }
            else if (calPercentLoan < 0.9 || calPercentLoan == 0.9)
            {
                monthMip = 0.0052;
            }
            else if (calPercentLoan < 0.95 || calPercentLoan == 0.95)
            {
                monthMip = 0.0078;
            }
            else
            {
                monthMip = 0.009;
            }
        }

        // Converts the annual percentage to a monthly fraction, e.g. 6 becomes 0.005.
        var monthInt = Convert.ToDouble(loanInt) / 1200;

        // do the loan calculator here.
        double basenum = 1;
        double mbase = 1 + monthInt;

        // Raises (1 + monthly rate) to the number of payments by repeated multiplication, with
        // years times 12 as the count. Thirty years runs 360 times, and 1.005^360 is about 6.0226.
        for (var j = 0; j < Convert.ToDouble(loanTerm) * 12; j++)
        {
            basenum *= mbase;
        }

        // Computes P·r / (1 − 1/(1+r)^n), e.g. 180000 × 0.005 / (1 − 1/6.0226) ≈ 1079.19, floored
        // to 1079. A zero rate or a zero term makes the divisor zero.
        var estMonthPayment = Math.Floor(Convert.ToDouble(calLoanAmount) * monthInt / (1 - (1 / basenum))).ToString();
        var estMonthMip = Math.Floor(Convert.ToDouble(calLoanAmount) * (monthMip / 12)).ToString();
        var estMonthTax = Math.Floor(Convert.ToDouble(calAnnTax) / 12).ToString();
        var estMonthHazIns = Math.Floor(Convert.ToDouble(calHazPolicy) / 12).ToString();

        // Repeats every component without flooring so fractional amounts from each part reach the
        // total, which is then floored once.
        var estTotalTopPayment = (Convert.ToDouble(calLoanAmount) * (monthInt / (1 - (1 / basenum)))) +
                                 (Convert.ToDouble(calAnnTax) / 12) +
                                 (Convert.ToDouble(calAssoDues) / 12) +
                                 (Convert.ToDouble(calLoanAmount) * (monthMip / 12)) +
                                 (Convert.ToDouble(calHazPolicy) / 12);

        var estTotalPayment = Math.Floor(estTotalTopPayment).ToString();
        var estDuesPayment = Math.Floor(Convert.ToDouble(calAssoDues) / 12).ToString();

        estMonthPayment = RvbCalculateHelper.CommasDecimals(estMonthPayment);
        estMonthMip = RvbCalculateHelper.CommasDecimals(estMonthMip);
        estMonthTax = RvbCalculateHelper.CommasDecimals(estMonthTax);
        estTotalPayment = RvbCalculateHelper.CommasDecimals(estTotalPayment);
        estMonthHazIns = RvbCalculateHelper.CommasDecimals(estMonthHazIns);
        estDuesPayment = RvbCalculateHelper.CommasDecimals(estDuesPayment);

        // Builds six rows in a fixed order, and only the total is flagged IsLastItemInList.
        var outputData = new List<SectionItems>()
        {
            new() { DisplayName = "Estimated monthly principal and interest payment is:", DisplayValue = CalculatorDataParser.ParseNumericValue(estMonthPayment, "$") },
            new() { DisplayName = "Estimated monthly private mortgage insurance payment:", DisplayValue = CalculatorDataParser.ParseNumericValue(estMonthMip, "$") },
            new() { DisplayName = "Estimated monthly property tax payment:", DisplayValue = CalculatorDataParser.ParseNumericValue(estMonthTax, "$") },
            new() { DisplayName = "Hazard Insurance:", DisplayValue = CalculatorDataParser.ParseNumericValue(estMonthHazIns, "$") },
            new() { DisplayName = "Homeowner's Association Dues:", DisplayValue = CalculatorDataParser.ParseNumericValue(estDuesPayment, "$") },
            new() { DisplayName = "Total estimated monthly payment:", DisplayValue = CalculatorDataParser.ParseNumericValue(estTotalPayment, "$"), IsLastItemInList = true },
        };

        // The work is synchronous, and the result is wrapped in an already completed task.
        return Task.FromResult(outputData);
    }
}
