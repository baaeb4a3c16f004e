/*
 * Estimates monthly mortgage insurance from the loan's share of loan plus down payment, using the
 * same rate brackets as MpcCalculate, and returns the result as a completed task.
 */
namespace Renvetor.ElneLia.Mobile.Core.Helpers;

public static class PmiCalculator
{
    /// <summary>
    /// Calculates the estimated monthly private mortgage insurance.
    /// </summary>
    /// <param name="loanAmt">The loan amount.</param>
    /// <param name="downPayment">The down payment amount.</param>
    public static Task<double> CalculatePmi(double loanAmt, double downPayment)
    {
        var sales = loanAmt + downPayment;
        var loanTerm = loanAmt / sales;

        // As a float, 0.8f widens to about 0.80000001, so a ratio of exactly 0.8 counts as below
        // it and pays nothing.
        const float cutoffPercent = 0.8f;
        var pmiFlag = true;
        double monthlyMi = 0;

        if (loanTerm < cutoffPercent)
        {
            pmiFlag = false;
        }

        if (pmiFlag)
        {
            double monthMip;

            if (loanTerm < 0.85 || loanTerm == 0.85)
            {
                monthMip = 0.0032;
            }
            else if (loanTerm < 0.90 || loanTerm == 0.90)
            {
                monthMip = 0.0052;
            }
            else if (loanTerm < 0.95 || loanTerm == 0.95)
            {
                monthMip = 0.0078;
            }
            else
            {
                monthMip = 0.009;
            }

            // Spreads the annual rate over twelve months, e.g. 180000 × 0.0052 / 12 = 78.
            monthlyMi = loanAmt * monthMip / 12;
        }

        return Task.FromResult(monthlyMi);
    }
}
