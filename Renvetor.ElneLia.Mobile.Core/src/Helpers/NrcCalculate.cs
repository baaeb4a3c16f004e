/*
 * Compares an entered current monthly payment with the amortized payment on a new loan, then works
 * out how many months the savings take to repay the estimated closing costs. Calculate parses the
 * inputs and builds the growth factor for the new rate and term. It then awaits
 * ClosingCostCalculate, which adds fixed fees, fifteen days of prepaid interest and two months of
 * insurance from PmiCalculator.CalculatePmi. Money values are floored and passed through
 * RvbCalculateHelper.CommasDecimals before ParseNumericValue with "$".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Helpers;

public static class NrcCalculate
{
    public static async Task<List<SectionItems>> Calculate(ObservableCollection<CalculatorControl> inputList)

    {
        // Each First call throws InvalidOperationException when its control id is absent.
        CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("LoanBalance")).DefaultValue);
        CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("InterestRate")).DefaultValue);
        var strCurrentPrincipal = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("CurrentPrincipal")).DefaultValue);
        var strPropertyValue = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("PropertyValue")).DefaultValue);
        var loanTerm = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("LoanTerm")).DefaultValue);
        var strNewLoanAmount = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("NewLoanAmount")).DefaultValue);
        var newLoanInterest = CalculatorDataParser.RemoveSymbol(inputList.First(x => x.ControlId.Equals("NewLoanInterest")).DefaultValue);

        var currentPrincipal = Math.Truncate(Convert.ToDouble(strCurrentPrincipal));
        var propertyValue = Math.Truncate(Convert.ToDouble(strPropertyValue));
        var newLoanAmount = Math.Truncate(Convert.ToDouble(strNewLoanAmount));

        //do the loan calculator here.
        var mi = Convert.ToDouble(newLoanInterest) / 1200;

        // Base ends as (1 + monthly rate)^(years × 12); at 6% over 30 years that is 1.005^360 ≈
        // 6.0226.
        double Base = 1;
        var mbase = 1 + mi;

        for (var i = 0; i < (Convert.ToDouble(loanTerm) * 12); i++)
        {
            Base *= mbase;
        }

        var loanAmt = Convert.ToDouble(newLoanAmount);
        // Gives the rate as a yearly fraction (6 becomes 0.06) for the prepaid-interest formula,
        // which is distinct from the monthly mi.
        var intrestRate = Convert.ToDouble(newLoanInterest) / 100;

        // With zero points, the origination, discount and lender-paid amounts in
        // ClosingCostCalculate all stay 0.
        double programPoints = 0;
        // Takes property value minus loan, so CalculatePmi's loan-plus-down-payment sum rebuilds
        // the property value and its ratio becomes loan over value.
        var downPayment = Convert.ToDouble(propertyValue) - loanAmt;
        var closingCosts = await ClosingCostCalculate(loanAmt, intrestRate, programPoints, downPayment);
        closingCosts = Math.Floor(closingCosts);

        var mortCosts = closingCosts.ToString();
        // The CurrentPrincipal input is shown unchanged as the current monthly payment.
        var monthPay = currentPrincipal.ToString();
        var refiPay = Math.Floor((loanAmt * mi) / (1 - (1 / Base))).ToString();
        // Floors the difference from the unfloored new payment, e.g. floor(1300 − 1079.19) = 220.
        var payDiffNumber = Math.Floor(Convert.ToDouble(currentPrincipal) - (loanAmt * mi) / (1 - (1 / Base)));
        // Gives the months needed to recover closing costs, e.g. 1361 / 220 ≈ 6.19, floored to 6.
        // A zero difference divides by zero, and a higher new payment gives a negative count.
        var monthb = closingCosts / payDiffNumber;
        double breakMonth = monthb;
        breakMonth = Math.Floor(breakMonth);

        mortCosts = RvbCalculateHelper.CommasDecimals(mortCosts);
        monthPay = RvbCalculateHelper.CommasDecimals(monthPay);
        refiPay = RvbCalculateHelper.CommasDecimals(refiPay);
        var payDiff = RvbCalculateHelper.CommasDecimals(payDiffNumber.ToString());

        var feeItemList = new List<SectionItems>()
        {
            new() { DisplayName = "Estimated costs to obtain a new mortgage:", DisplayValue = CalculatorDataParser.ParseNumericValue(mortCosts, "$") },
            new() { DisplayName = "Current Monthly Payment:", DisplayValue = CalculatorDataParser.ParseNumericValue(monthPay, "$") },
            new() { DisplayName = "Refinance Payment:", DisplayValue = CalculatorDataParser.ParseNumericValue(refiPay, "$") },
            new() { DisplayName = "How much lower the new payment would be than the current one:", DisplayValue = CalculatorDataParser.ParseNumericValue(payDiff, "$") },
            new() { DisplayName = "Months to break even:", DisplayValue = $"{breakMonth} month(s)", IsLastItemInList = true }
        };

        return feeItemList;
    }

    /// <summary>
    /// Sums five fixed fees, fifteen days of simple interest, point-based charges and twice the
    /// monthly insurance. For a 180000 loan at 0.06 on a 200000 property, that is 761.20 in fees,
    /// plus 0.06/365 × 180000 × 15 ≈ 443.84, plus 2 × 78 = 156, for a total of about 1361.04.
    /// </summary>
    private static async Task<double> ClosingCostCalculate(double loanAmt, double interestRate, double programPoints, double downPaymentAmt)

    {
        // Fees to Third Parties (Title / Lender)
        const double taxServiceFee = 75.00;
        const double feeToCharge = 350.00;
        const double creditReportFee = 20.70;
        const double appraisalFee = 300.00;
        const double floodCertFee = 15.50;

        // Other (above $100 on the GFE)
        const double interestDays = 15.0;
        var prePaidInterest = (interestRate / 365.0) * loanAmt * interestDays;

        double originationFee = 0;
        // Origination Fee common value
        if (programPoints > 0.01 || programPoints == 0.01)
        {
            originationFee = 0.01 * loanAmt;
        }

        double discountPoints = 0;
        // Discount Points common value
        if (programPoints > 0.01)
        {
            discountPoints = (programPoints - 0.01) * loanAmt;
        }
        else if (programPoints > 0 && programPoints < 0.01)
        {
            discountPoints = programPoints * loanAmt;
        }

        // Paid By Others common value
        double paidByLender = 0;
        // Negative points give a negative amount that lowers the total.
        if (programPoints < 0)
        {
            paidByLender = programPoints * loanAmt;
        }

        // PMI
        var monthlyMi = await PmiCalculator.CalculatePmi(loanAmt, downPaymentAmt);
        var miFee = monthlyMi * 2;

        // Closing costs
        var closingCosts = taxServiceFee + feeToCharge + creditReportFee + appraisalFee + floodCertFee + paidByLender
                         + discountPoints + originationFee + prePaidInterest + miFee;

        return closingCosts;
    }
}
