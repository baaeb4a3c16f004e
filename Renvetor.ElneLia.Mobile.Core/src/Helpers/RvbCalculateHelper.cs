/*
 * Estimates the cost of renting versus buying a home from calculator form values and returns seven
 * labeled, formatted dollar figures for display. Calculate parses and converts the inputs, gets a
 * monthly mortgage insurance amount, and passes a parameter object to RentVBuyCalculate.
 * RentVBuyCalculate loads the static loan fields, runs the amortization through
 * AmortScheduleCalculate and CalculatePMI, then adds rent, appreciation, property tax and closing
 * costs. All working state lives in static fields shared by every call: the schedule loop reads
 * the previous month's ending balances from them, and the running totals must be zeroed, as
 * Calculate does, before each run. Results are floored and passed through CommasDecimals to add
 * thousands separators.
 */
using System.Collections.ObjectModel;
using Renvetor.ElneLia.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using Microsoft.Maui.ApplicationModel;
using Renvetor.ELLETEC.RestClient.Services;

namespace Renvetor.ElneLia.Mobile.Core.Helpers;

public static class RvbCalculateHelper
{
    #region Private Class Level Variables
    /// <summary>
    /// Per-payment schedule columns, written by CalculatePMI for each payment inside the
    /// periodStart to periodEnd window.
    /// </summary>
    private static readonly List<double> _paymentNumber = new();
    private static readonly List<double> _month = new();
    private static readonly List<double> _year = new();
    private static readonly List<double> _principal = new();
    private static readonly List<double> _interest = new();
    private static readonly List<double> _beginningBalance = new();
    private static readonly List<double> _endingBalance = new();
    private static readonly List<double> _interestRate = new();
    private static readonly List<double> _prepaidPrincipal = new();
    private static readonly List<double> _prepaidInterest = new();
    private static readonly List<double> _prepaidBeginBalance = new();
    private static readonly List<double> _prepaidEndBalance = new();
    private static readonly List<double> _TaxSavings = new();
    private static readonly List<double> _pmi = new();
    private static readonly List<double> _monthlyPayment = new();
    /// <summary>
    /// Annual return applied to the rent-minus-ownership difference in GetPotentialSavings, e.g. a
    /// 40,000 difference yields 3,200.
    /// </summary>
    private static readonly double DEFAULT_INVESTMENT_RATE = 0.08;
    /// <summary>
    /// Loan inputs copied from the parameters by RentVBuyCalculate and read by the amortization
    /// methods, so they must be set before AmortScheduleCalculate runs.
    /// </summary>
    private static double totalLoanAmt = 0;
    private static double propertyValue = 0;
    private static double startingInterestRate = 0;
    private static double periodStart = 0;
    private static double periodEnd = 0;
    /// <summary>
    /// Prepayment settings; RentVBuyCalculate sets all four to zero, which turns off the prepaid
    /// schedule.
    /// </summary>
    private static double monthlyPrepaidAmt = 0;
    private static double yearlyPrepaidAmt = 0;
    private static double lumpSumPrepaidAmt = 0;
    private static double lumpSumPrepaidMonth = 0;
    private static double federalTaxRate = 0;
    /// <summary>
    /// Monthly mortgage insurance charged while loan-to-value exceeds 0.80;
    /// EstimatedClosingCostCalculate overwrites it after the schedule has already used it.
    /// </summary>
    private static double monthlyMi = 0;
    private static double scheduleTerm = 0;
    private static double actualTerm = 0;
    /// <summary>
    /// Adjustable-rate settings read only by GetArmPayments; firstTerm and recurringTerm are month
    /// counts, while the caps, margin and index are annual fractions.
    /// </summary>
    private static int firstTerm = 0;
    private static double recurringTerm = 0;
    private static double rateCap1 = 0;
    private static double rateCap2 = 0;
    private static double marginRate = 0;
    private static double indexRate = 0;
    private static int payCounter = 0;
    /// <summary>
    /// Previous month's ending balances; CalculateCurrentMonthPMI reads them as the next month's
    /// beginning balances, so the schedule must run in payment order.
    /// </summary>
    private static double normalEndingBalance = 0;
    private static double prepaidEndingBalance = 0;
    private static double prepaidInterest = 0;
    private static double prepaidPrincipal = 0;
    /// <summary>
    /// Level principal-and-interest payment; a positive value makes CalculatePMI ignore the ARM
    /// payment lists.
    /// </summary>
    private static double monthlyPi = 0;
    /// <summary>
    /// Mortgage insurance for the current month, kept between months and changed only when a
    /// loan-to-value check runs.
    /// </summary>
    private static double currMonthPmi = 0;
    private static double taxSavings = 0;
    /// <summary>
    /// Running totals and final results; the totals are only ever added to, so Calculate zeroes
    /// them first, and RentVBuyCalculate assigns the result fields.
    /// </summary>
    private static double _totalTaxSavings, _totalNormalPrincipal, _totalNormalInterest, _totalPMI, _rentingCost, _ownershipCost, _taxSavings, _equityEarned, _grossCosts;
    #endregion

    public static async Task<List<SectionItems>> Calculate(ObservableCollection<CalculatorControl> inputList)
    {
        _totalTaxSavings = 0;
        _totalNormalPrincipal = 0;
        _totalNormalInterest = 0;
        _totalPMI = 0;
        _rentingCost = 0;
        _ownershipCost = 0;
        _taxSavings = 0;
        _equityEarned = 0;
        _grossCosts = 0;
        string monthlyRent = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.MonthlyRent))).DefaultValue.RemoveSymbol();
        string rentIncrease = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.RentIncrease))).DefaultValue.RemoveSymbol();
        string taxBracket = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.TaxBracket))).DefaultValue.RemoveSymbol();
        // Loan term and planned years are read without RemoveSymbol, so they must already be plain
        // numbers.
        string loanTerm = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.LoanTerm))).DefaultValue;
        string loanRate = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.LoanRate))).DefaultValue.RemoveSymbol();
        string borrowAmount = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.BorrowAmount))).DefaultValue.RemoveSymbol();
        string purchasePrice = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.PurchasePrice))).DefaultValue.RemoveSymbol();
        string annualAppreciation = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.AnnualAppreciation))).DefaultValue.RemoveSymbol();
        string yearlyPropTax = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.YearlyPropTax))).DefaultValue.RemoveSymbol();
        string planLive = inputList.First(x => x.ControlId.Equals(nameof(CalculatorFormNames.PlanLive))).DefaultValue;

        // Amounts are truncated to whole dollars; the down payment is price minus borrowed amount,
        // e.g. 250,000 − 200,000 = 50,000.
        double expectToBorrow = Math.Truncate(Convert.ToDouble(borrowAmount));
        double expectedPropertyPurchasePrice = Math.Truncate(Convert.ToDouble(purchasePrice));
        double downPayment = expectedPropertyPurchasePrice - expectToBorrow;
        double PMI = await PmiCalculator.CalculatePmi(expectToBorrow, downPayment);

        // Percent inputs are divided by 100 and the loan term goes from years to months, e.g. 6.5
        // becomes 0.065 and 30 becomes 360. Points and miscellaneous fees are fixed at zero.
        RentVBuyCalcParameters parameters = new RentVBuyCalcParameters()
        {
            SalesPrice = expectedPropertyPurchasePrice,
            InterestRate = Convert.ToDouble(loanRate) / 100,
            LoanAmount = expectToBorrow,
            LoanTerm = Convert.ToInt64(Convert.ToDouble(loanTerm)) * 12,
            MonthlyMi = PMI,
            FederalTaxRate = Convert.ToDouble(taxBracket) / 100,
            AppreciationRate = Convert.ToDouble(annualAppreciation) / 100,
            DiscountPoints = 0,
            ExpectedYearsToOwn = Math.Truncate(Convert.ToDouble(planLive)),
            MonthlyRent = Math.Truncate(Convert.ToDouble(monthlyRent)),
            AnnualRentIncrease = Convert.ToDouble(rentIncrease) / 100,
            AnnualPropertyTax = Math.Truncate(Convert.ToDouble(yearlyPropTax)),
            AnnualMiscOwnershipFees = 0,
            AnnualMiscRentalFees = 0
        };

        // Fills the static result fields read below.
        await RentVBuyCalculate(parameters);
        string estimatedGrossCostsOfBuying = Math.Floor(_grossCosts).ToString();
        string estimatedCostsOfRenting = Math.Floor(_rentingCost).ToString();
        string estimatedTaxRelatedSavings = Math.Floor(_taxSavings).ToString();
        string estimatedIncreasedEquity = Math.Floor(_equityEarned).ToString();
        // Each part is floored before subtracting, so the net figure equals the shown gross cost
        // minus the shown tax savings and equity.
        string estimatedNetCostsOfBuying = Math.Floor(Math.Floor(_grossCosts) - Math.Floor(_taxSavings) - Math.Floor(_equityEarned)).ToString();
        string estimatedTotalSavings = Math.Floor(GetOwnershipBenefit()).ToString();
        string estimatedInvestmentRelatedSavings = Math.Floor(GetPotentialSavings()).ToString();

        estimatedCostsOfRenting = CommasDecimals(estimatedCostsOfRenting);
        estimatedGrossCostsOfBuying = CommasDecimals(estimatedGrossCostsOfBuying);
        estimatedTaxRelatedSavings = CommasDecimals(estimatedTaxRelatedSavings);
        estimatedIncreasedEquity = CommasDecimals(estimatedIncreasedEquity);
        estimatedNetCostsOfBuying = CommasDecimals(estimatedNetCostsOfBuying);
        estimatedTotalSavings = CommasDecimals(estimatedTotalSavings);
        estimatedInvestmentRelatedSavings = CommasDecimals(estimatedInvestmentRelatedSavings);

        // Row order is the display order; only the final row sets IsLastItemInList.
        List<SectionItems> feeItemList = new()
        {
            new()
            {
                DisplayName = "Estimated costs of renting:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedCostsOfRenting, "$")
            },
            new()
            {
                DisplayName = "Estimated gross costs of buying:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedGrossCostsOfBuying, "$"),
                DisplaySubName = "(includes $1689.78 in closing costs)"
            },
            new()
            {
                DisplayName = "Estimated amount of tax related savings:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedTaxRelatedSavings, "$")
            },
            new()
            {
                DisplayName = "Estimated amount in increased equity:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedIncreasedEquity, "$")
            },
            new()
            {
                DisplayName = "Estimated net costs of buying:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedNetCostsOfBuying , "$")
            },
            new()
            {
                DisplayName = "Estimated total savings:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedTotalSavings, "$"),
                DisplaySubName = "(not including investment related savings)"
            },
            new()
            {
                DisplayName = "Estimated investment related savings:",
                DisplayValue = CalculatorDataParser.ParseNumericValue(estimatedInvestmentRelatedSavings, "$"),
                IsLastItemInList = true
            }

        };
        return feeItemList;
    }

    /// <summary>
    /// Pads a numeric string to two decimals so a '.' is always present, inserts commas leftward
    /// from it, then drops the decimal part. Example: "1234567" becomes "1234567.00", then
    /// "1234,567.00", then "1,234,567.00", and "1,234,567" is returned.
    /// </summary>
    public static string CommasDecimals(string fixit)
    {
        // Require the last two digits to have 00
        if (fixit.IndexOf('.') == fixit.Length - 2 && fixit.Length != 1)
        {
            // One digit after the point, e.g. "12.5" becomes "12.50". The length check matters
            // because for a one-character string with no point IndexOf returns -1, which equals
            // Length - 2, so "5" would otherwise become "50".
            fixit += "0";
        }
        else if (fixit.IndexOf('.') == fixit.Length - 1 && fixit.Length!=1)
        {
            fixit += "00";
        }
        else if (!fixit.Contains('.'))
        {
            fixit += ".00";
        }
        // Only integer parts longer than three characters get commas; the loop stops once the
        // leftmost comma has three or fewer characters before it.
        if (fixit.Substring(0, fixit.IndexOf('.')).Length > 3)
        {
            //AddComma
            fixit = fixit.Insert(fixit.IndexOf('.') - 3, ",");
            //Loop to apply comma's till end of sting
            while (fixit.IndexOf(",") > 3)
            {
                //Inserting comma 3 digits before previous comma.
                fixit = fixit.Insert(fixit.IndexOf(",") - 3, ",");
            }
        }
        // A minus sign counts as a character, so "-123456" reaches "-,123,456.00"; this removes
        // the comma right after the sign, giving "-123,456".
        if (fixit.IndexOf("-") == 0 && fixit.IndexOf(",") == 1)
        {
            fixit = "-" + fixit.Substring(fixit.IndexOf(",") + 1);
        }
        //Deletes decimal and everything after it
        fixit = fixit.Substring(0, fixit.IndexOf("."));
        return fixit;
    }
    /// <summary>
    /// Renting cost minus ownership cost, clamped at zero: 100,000 − 60,000 gives 40,000, while
    /// 50,000 − 60,000 gives 0.
    /// </summary>
    public static double GetOwnershipBenefit()
    {
        if (_rentingCost - _ownershipCost > 0)
        {
            return _rentingCost - _ownershipCost;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Unlike GetOwnershipBenefit this is not clamped, so it is negative when owning costs more
    /// than renting.
    /// </summary>
    public static double GetPotentialSavings()
    {
        return (_rentingCost - _ownershipCost) * DEFAULT_INVESTMENT_RATE;
    }
    /// <summary>
    /// Adds to the running totals without resetting them, so it expects Calculate to have zeroed
    /// them first.
    /// </summary>
    public static async Task RentVBuyCalculate(RentVBuyCalcParameters parameters)
    {
        double totalAppreciation = 0;
        double _closingCosts = 0;
        totalLoanAmt = parameters.LoanAmount;
        propertyValue = parameters.SalesPrice;
        startingInterestRate = parameters.InterestRate;
        // Zero month and year make UpdateCurrentYear start the schedule at today's month and year.
        double startingMonth = 0;
        double startingYear = 0;

        // Only payments 1 through ExpectedYearsToOwn × 12 are totaled, e.g. 5 years counts 60
        // payments.
        periodStart = 1;
        periodEnd = parameters.ExpectedYearsToOwn * 12;
        monthlyPrepaidAmt = 0;
        yearlyPrepaidAmt = 0;
        lumpSumPrepaidAmt = 0;
        lumpSumPrepaidMonth = 0;
        federalTaxRate = parameters.FederalTaxRate;
        monthlyMi = parameters.MonthlyMi;

        // The loan is always fixed-rate with no prepayments here, so the ARM fields are zeroed and
        // GetArmPayments is not reached.
        bool isArm = false;
        scheduleTerm = parameters.LoanTerm;
        actualTerm = parameters.LoanTerm;
        firstTerm = 0;
        recurringTerm = 0;
        rateCap1 = 0;
        rateCap2 = 0;
        marginRate = 0;
        indexRate = 0;

        await AmortScheduleCalculate(startingMonth, startingYear, isArm);

        // Principal and interest over the ownership window only, not the full loan term.
        double totalPrincipalPaid = _totalNormalPrincipal;
        double totalInterestPaid = _totalNormalInterest;

        // Rent compounds yearly: 1,000 a month with a 3% increase over 2 years gives 12,000 +
        // 12,360 = 24,360. Appreciation is linear on the purchase price and skips the first year,
        // so 5 years at 3% on 200,000 adds 4 × 6,000 = 24,000.
        double annualRent = parameters.MonthlyRent * 12;
        for (double year = 0; year < parameters.ExpectedYearsToOwn; year++)
        {
            _rentingCost += annualRent;
            annualRent += annualRent * parameters.AnnualRentIncrease;
            if (year > 0)
            {
                totalAppreciation += parameters.SalesPrice * parameters.AppreciationRate;
            }
        }
        _rentingCost += parameters.AnnualMiscRentalFees * (parameters.ExpectedYearsToOwn);
        // Equity is the down payment plus principal repaid plus appreciation, written as price +
        // appreciation + principal − loan.
        _equityEarned = parameters.SalesPrice + totalAppreciation + totalPrincipalPaid - parameters.LoanAmount;

        double totalPropertyTax = parameters.AnnualPropertyTax * parameters.ExpectedYearsToOwn;
        // Sums the monthly interest tax savings from the schedule, property tax times the tax
        // rate, and points times loan times the tax rate.
        _taxSavings = _totalTaxSavings + (totalPropertyTax * parameters.FederalTaxRate) + (parameters.DiscountPoints * parameters.LoanAmount * parameters.FederalTaxRate);
        // Runs after the schedule because it overwrites monthlyMi; a closing date of 0 selects the
        // 15-day interest default.
        _closingCosts = await EstimatedClosingCostCalculate(parameters.LoanAmount, parameters.LoanTerm, parameters.InterestRate, parameters.DiscountPoints, parameters.SalesPrice - parameters.LoanAmount, 0);
        // Ownership cost is the gross cost below minus tax savings and equity, so it can be
        // negative.
        _ownershipCost = totalInterestPaid + totalPrincipalPaid + _totalPMI + totalPropertyTax + _closingCosts + parameters.AnnualMiscOwnershipFees * (parameters.ExpectedYearsToOwn) - (_taxSavings + _equityEarned);
        _grossCosts = totalInterestPaid + totalPrincipalPaid + _totalPMI + totalPropertyTax + _closingCosts + parameters.AnnualMiscOwnershipFees * (parameters.ExpectedYearsToOwn);
    }
    /// <summary>
    /// Sums fixed fees of 761.20, two months of mortgage insurance, prepaid interest and
    /// point-based charges. A zero loan amount or rate falls back to 100,000 or 8%.
    /// </summary>
    public static async Task<double> EstimatedClosingCostCalculate(double loanAmt, double loanTerm, double interestRate, double programPoints, double downPaymentAmt, double closingDate)
    {

        double TAXSERVICEFEE = 75;
        double FEETOCHARGE = 350;
        double CREDITREPORTFEE = 20.70;
        double APPRAISALFEE = 300;
        double FLOODCERTFEE = 15.50;

        double DEFAULTRATE = .08;
        double DEFAULTLOANAMT = 100000;
        double DEFAULTINTERESTDAYS = 15;

        DateTime today = DateTime.Now;
        if (loanAmt == 0) { loanAmt = DEFAULTLOANAMT; }
        if (downPaymentAmt == 0) { downPaymentAmt = 0; }

        if (interestRate == 0) { interestRate = DEFAULTRATE; }

        monthlyMi = await PmiCalculator.CalculatePmi(loanAmt, downPaymentAmt);
        double MiFee = 2 * monthlyMi;
        double interestDays = DEFAULTINTERESTDAYS;
        // Any nonzero closingDate uses today's day of the month as the number of interest days.
        if (closingDate != 0)
        {
            interestDays = today.Day;
        }
        // Simple daily interest, e.g. 0.06 / 365 × 200,000 × 15 days ≈ 493.15.
        double prePaidInterest = interestRate / 365 * loanAmt * interestDays;

        double originationFee = 0;
        if (programPoints == 0)
        {
            programPoints = 0;
        }
        else if (programPoints > .01 || programPoints == .01)
        {
            originationFee = .01 * loanAmt;
        }

        double discountPoints = 0;
        if (programPoints > .01)
        {
            discountPoints = (programPoints - .01) * loanAmt;
        }
        else if (programPoints > 0 && programPoints < .01)
        {
            discountPoints = programPoints * loanAmt;
        }

        double paidByLender = 0;
        // Negative points give a negative lender credit, which lowers the total.
        if (programPoints < 0)
        {
            paidByLender = programPoints * loanAmt;
        }

        double closingCost = TAXSERVICEFEE + FEETOCHARGE + CREDITREPORTFEE + APPRAISALFEE + FLOODCERTFEE + paidByLender + discountPoints + originationFee + prePaidInterest + MiFee;
        return closingCost;
    }
    /// <summary>
    /// Prepares the term, reporting window and payment amount, then runs the month loop in
    /// CalculatePMI.
    /// </summary>
    public static async Task AmortScheduleCalculate(double startingMonth, double startingYear, bool isArm)
    {
        double currentMonth = startingMonth;
        double currentYear = startingYear;

        List<double> payments = new List<double>();
        List<double> rates = new List<double>();

        DateTime today = DateTime.Now;

        if (actualTerm == 0)
        {
            actualTerm = scheduleTerm;
        }
        // The reporting window cannot extend past the last payment, e.g. 40 years owned on a
        // 360-month loan reports 360 payments.
        if (periodEnd > 0 && periodEnd > actualTerm)
        {
            periodEnd = actualTerm;
        }
        // Prepaid balances are tracked only when some prepayment amount is positive; otherwise
        // InitializeValues zeroes them each month.
        bool prepaying = (lumpSumPrepaidAmt + yearlyPrepaidAmt + monthlyPrepaidAmt) > 0;

        double monthlyRate = startingInterestRate / 12;
        if (isArm)
        {
            await GetArmPayments(payments, rates);
        }
        else
        {
            monthlyPi = GetMonthlyPayment(scheduleTerm, startingInterestRate, totalLoanAmt);
        }

        CalculatePMI(currentMonth, currentYear, payments, rates, monthlyRate, prepaying, today);
    }
    /// <summary>
    /// Walks each payment from 1 to actualTerm, taking each beginning balance from the previous
    /// ending balance and splitting the payment into interest and principal. Payments inside the
    /// reporting window are stored and their interest, principal, tax savings and mortgage
    /// insurance added to the totals.
    /// </summary>
    private static void CalculatePMI(double currentMonth, double currentYear, List<double> payments, List<double> rates, double monthlyRate, bool prepaying, DateTime today)
    {
        for (int i = 1; i <= actualTerm; i++)
        {
            (double normalBeginningBalance, double prepaidBeginningBalance, currentMonth, currentYear) = CalculateCurrentMonthPMI(i, currentMonth, currentYear, today);

            double tempMonthlyPI;
            double tempMonthlyRate;
            // The level payment is used when positive or when there are no ARM lists; otherwise
            // the lists are indexed by payment number minus one, so they need at least actualTerm
            // entries.
            if (monthlyPi > 0 || payments.Count == 0)
            {
                tempMonthlyPI = monthlyPi;
                tempMonthlyRate = monthlyRate;
            }
            else
            {
                tempMonthlyPI = payments[i - 1];
                tempMonthlyRate = rates[i - 1];
            }

            (double normalInterest, double normalPrincipal, taxSavings, prepaidInterest, prepaidPrincipal) = CalculatePrepaidPrincipal(normalBeginningBalance, tempMonthlyRate, prepaidBeginningBalance, tempMonthlyPI, i);

            // These ending balances stay in static fields for the next iteration.
            normalEndingBalance = normalBeginningBalance - normalPrincipal;
            prepaidEndingBalance = prepaidBeginningBalance - prepaidPrincipal;

            (normalEndingBalance, prepaidEndingBalance, prepaidPrincipal, prepaidInterest, prepaidBeginningBalance) =
                InitializeValues(normalEndingBalance, prepaidEndingBalance, prepaying, prepaidPrincipal, prepaidInterest, prepaidBeginningBalance);

            // Months outside the window are still computed so the balance keeps falling, but they
            // are not recorded or totaled.
            if ((i < periodStart) || (i > periodEnd))
            {
                continue;
            }

            //Insert value
            _paymentNumber.Insert(payCounter, i);
            _month.Insert(payCounter, currentMonth);
            _year.Insert(payCounter, currentYear);
            _principal.Insert(payCounter, normalPrincipal);
            _interest.Insert(payCounter, normalInterest);
            _beginningBalance.Insert(payCounter, normalBeginningBalance);
            _endingBalance.Insert(payCounter, normalEndingBalance);
            _interestRate.Insert(payCounter, tempMonthlyRate * 12);
            _prepaidPrincipal.Insert(payCounter, prepaidPrincipal);
            _prepaidInterest.Insert(payCounter, prepaidInterest);
            _prepaidBeginBalance.Insert(payCounter, prepaidBeginningBalance);
            _prepaidEndBalance.Insert(payCounter, prepaidEndingBalance);
            _TaxSavings.Insert(payCounter, taxSavings);
            _pmi.Insert(payCounter, currMonthPmi);
            // The recorded payment includes mortgage insurance but not property tax.
            _monthlyPayment.Insert(payCounter, (normalPrincipal + normalInterest + currMonthPmi));
            _totalTaxSavings += taxSavings;
            _totalNormalPrincipal += normalPrincipal;
            _totalNormalInterest += normalInterest;
            _totalPMI += currMonthPmi;
        }
    }
    /// <summary>
    /// Snaps balances that round to zero to exactly zero, so a remainder such as 0.3 does not keep
    /// the loan open, and clears every prepaid value when no prepayment is set.
    /// </summary>
    private static (double normalEndingBalance, double prepaidEndingBalance, double prepaidPrincipal, double prepaidInterest, double prepaidBeginningBalance)
        InitializeValues(double normalEndingBalance, double prepaidEndingBalance, bool prepaying, double prepaidPrincipal, double prepaidInterest, double prepaidBeginningBalance)
    {
        if (Math.Round(normalEndingBalance) == 0)
        {
            normalEndingBalance = 0;
        }

        if (Math.Round(prepaidEndingBalance) == 0)
        {
            prepaidEndingBalance = 0;
        }

        if (!prepaying)
        {
            prepaidPrincipal = 0;
            prepaidInterest = 0;
            prepaidBeginningBalance = 0;
            prepaidEndingBalance = 0;
        }
        return new(normalEndingBalance, prepaidEndingBalance, prepaidPrincipal, prepaidInterest, prepaidBeginningBalance);
    }
    /// <summary>
    /// Interest is beginning balance times monthly rate and principal is payment minus that
    /// interest: 200,000 at 0.005 gives 1,000 interest, so a 1,199.10 payment repays 199.10. Tax
    /// savings are interest times the federal rate; the prepaid schedule adds monthly, yearly and
    /// lump-sum extras to the same payment.
    /// </summary>
    private static (double normalInterest, double normalPrincipal, double taxSavings, double prepaidInterest, double prepaidPrincipal) CalculatePrepaidPrincipal(double normalBeginningBalance, double tempMonthlyRate, double prepaidBeginningBalance, double normalPI, int paymentNumber)
    {
        double normalInterest = 0;
        double normalPrincipal = 0;

        if (Math.Round(normalBeginningBalance) == 0)
        {
            normalInterest = 0;
            normalPrincipal = 0;
        }
        else
        {
            normalInterest = normalBeginningBalance * tempMonthlyRate;
            normalPrincipal = normalPI - normalInterest;

            if (federalTaxRate > 0)
            {
                taxSavings = normalInterest * federalTaxRate;
            }
            else
            {
                taxSavings = 0;
            }

            if (Math.Round(prepaidBeginningBalance) == 0)
            {
                prepaidInterest = 0;
                prepaidPrincipal = 0;
            }
            else
            {
                prepaidInterest = prepaidBeginningBalance * tempMonthlyRate;
                prepaidPrincipal = normalPI + monthlyPrepaidAmt - prepaidInterest;

                prepaidPrincipal = UpdatePrepaidPrincipal(yearlyPrepaidAmt, paymentNumber, lumpSumPrepaidMonth, prepaidPrincipal, lumpSumPrepaidAmt, prepaidBeginningBalance);
            }
        }
        return (normalInterest, normalPrincipal, taxSavings, prepaidInterest, prepaidPrincipal);
    }
    /// <summary>
    /// The yearly extra lands on every twelfth payment and the lump sum on its chosen payment; the
    /// result is capped at the prepaid beginning balance so that balance never drops below zero.
    /// </summary>
    private static double UpdatePrepaidPrincipal(double yearlyPrepaidAmt, int paymentNumber, double lumpSumPrepaidMonth, double prepaidPrincipal, double lumpSumPrepaidAmt, double prepaidBeginningBalance)
    {
        if (yearlyPrepaidAmt > 0 && (paymentNumber % 12 == 0))
        {
            prepaidPrincipal += yearlyPrepaidAmt;
        }
        if (lumpSumPrepaidMonth == paymentNumber)
        {
            prepaidPrincipal += lumpSumPrepaidAmt;
        }
        if (prepaidPrincipal > prepaidBeginningBalance)
        {
            prepaidPrincipal = prepaidBeginningBalance;
        }
        return prepaidPrincipal;
    }
    /// <summary>
    /// Payment 1 starts both balances at the loan amount and sets the start month; later payments
    /// carry the previous ending balances and advance the month, wrapping 12 to 1 and adding a
    /// year.
    /// </summary>
    private static (double normalBeginningBalance, double prepaidBeginningBalance, double currentMonth, double currentYear) CalculateCurrentMonthPMI(int paymentNumber, double currentMonth, double currentYear, DateTime today)
    {
        double normalBeginningBalance = 0;
        double prepaidBeginningBalance = 0;

        if (paymentNumber == 1)
        {
            normalBeginningBalance = totalLoanAmt;
            prepaidBeginningBalance = totalLoanAmt;

            (currMonthPmi, currentMonth, currentYear) = UpdateCurrentYear(currentMonth, currentYear, today);
        }
        else
        {
            normalBeginningBalance = normalEndingBalance;
            prepaidBeginningBalance = prepaidEndingBalance;

            // Insurance applies while balance over the original property value exceeds 0.80:
            // 210,000 / 250,000 = 0.84 is charged, 200,000 / 250,000 = 0.80 is not. If the check
            // is skipped, the previous month's value stays.
            if (propertyValue > 0 && normalBeginningBalance > 0 && monthlyMi > 0)
            {
                double ltv = normalBeginningBalance / propertyValue;
                if (ltv > .80)
                    currMonthPmi = monthlyMi;
                else
                    currMonthPmi = 0;
            }

            currentMonth++;
            if (currentMonth > 12)
            {
                currentMonth = 1;
                currentYear++;
            }
        }
        return (normalBeginningBalance, prepaidBeginningBalance, currentMonth, currentYear);
    }
    /// <summary>
    /// Sets the first month's insurance from the starting loan-to-value and replaces a zero month
    /// or year with today's.
    /// </summary>
    private static (double currMonthPmi, double currentMonth, double currentYear) UpdateCurrentYear(double currentMonth, double currentYear, DateTime today)
    {
        if (propertyValue > 0 && totalLoanAmt > 0 && monthlyMi > 0)
        {
            double ltv = totalLoanAmt / propertyValue;
            if (ltv > .80)
                currMonthPmi = monthlyMi;
            else
                currMonthPmi = 0;
        }

        if (currentMonth == 0)
        {
            currentMonth = today.Month;
        }
        if (currentYear == 0)
        {
            currentYear = today.Year;
        }
        return (currMonthPmi, currentMonth, currentYear);
    }
    /// <summary>
    /// Level payment of a fully amortizing loan: loan × r / (1 − (1 + r)^−n), with r the monthly
    /// rate. For 200,000 at 6% over 360 months, r = 0.005 and (1.005)^−360 ≈ 0.166, so 1,000 /
    /// 0.834 ≈ 1,199.10. A zero rate gives 0/0, which is NaN.
    /// </summary>
    public static double GetMonthlyPayment(double scheduleTerm, double startingInterestRate, double totalLoanAmt)
    {
        double term = scheduleTerm;
        double monthlyPi = (totalLoanAmt * (startingInterestRate / 12)) / (1 - Math.Pow((1 + (startingInterestRate / 12)), (-1 * term)));
        return monthlyPi;
    }
    /// <summary>
    /// Builds one payment and monthly rate per month: firstTerm months at the starting rate, then
    /// blocks of recurringTerm months that each re-amortize the remaining balance over the
    /// remaining months at a raised rate. It runs synchronously and returns a completed task.
    /// </summary>
    public static Task GetArmPayments(List<double> payments, List<double> rates)
    {
        double monthlyRate = startingInterestRate / 12;
        double loanBalance = totalLoanAmt;
        monthlyPi = GetMonthlyPayment(scheduleTerm, startingInterestRate, loanBalance);

        //First Term
        for (int i = 0; i < firstTerm; i++)
        {
            payments.Add(monthlyPi);
            rates.Add(monthlyRate);
            // The balance drops by principal only, the payment minus this month's interest.
            loanBalance = loanBalance - (monthlyPi - (monthlyRate * loanBalance));
        }

        double newScheduleTerm = scheduleTerm - firstTerm;
        // Number of adjustment periods, e.g. 360 months with a 60-month first term and 12-month
        // periods gives 300 / 12 = 25.
        double newRecurringTerm = newScheduleTerm / recurringTerm;
        double lastPosition = firstTerm - 1;
        double rateCap;
        //Recurring Terms
        for (double y = 0; y < newRecurringTerm; y++)
        {
            if (y == 0)
            {
                rateCap = rateCap1;
            }
            else
            {
                rateCap = rateCap2;
            }

            // The first adjustment adds rateCap1 and later ones rateCap2 to the annual rate, then
            // it is capped at index plus margin: 5% + 2% = 7% becomes 6% when index plus margin is
            // 6%.
            monthlyRate = (monthlyRate * 12 + rateCap) / 12;

            if (monthlyRate > (indexRate + marginRate) / 12)
            {
                monthlyRate = (indexRate + marginRate) / 12;
            }

            // lastPosition is the index of the last payment already built, so this is the months
            // left: after a 60-month first term, 360 − 59 − 1 = 300.
            newScheduleTerm = scheduleTerm - lastPosition - 1;
            monthlyPi = GetMonthlyPayment(newScheduleTerm, monthlyRate * 12, loanBalance);
            for (int i = 0; i < recurringTerm; i++)
            {
                lastPosition++;
                payments.Add(monthlyPi);
                rates.Add(monthlyRate);
                loanBalance = loanBalance - (monthlyPi - (monthlyRate * loanBalance));
                // Once the loan is paid off, the rest of that block records zero payments.
                if ((loanBalance < 0) || (loanBalance == 0))
                {
                    loanBalance = 0;
                    monthlyPi = 0;
                }
            }
        }
        return Task.CompletedTask;
    }
}
