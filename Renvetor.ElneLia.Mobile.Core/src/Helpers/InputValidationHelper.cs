/*
 * Checks calculator form input held in CalculatorControl collections and returns a string that is
 * "ok" on success or otherwise carries user-facing error text. ValidateInputData walks a generic
 * form, handling required visible pickers itself and passing required text fields to
 * ValidateFields. Those two share the static _errorMessege field: ValidateInputData resets it,
 * ValidateFields writes into it, and ValidateInputData stops at the first error and returns it.
 * The three ValidateStaticCalc methods each read fixed ControlIds, convert them to numbers and
 * range-check them, joining every failing message rather than stopping at the first.
 * CountStringOccurrences is a standalone counting helper.
 */
using System.Collections.ObjectModel;
using System.Text;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    public static class InputValidationHelper
    {
        /// <summary>
        /// Static and shared by every call, so it keeps its value between calls; it holds "ok" or
        /// the first error message found.
        /// </summary>
        static string _errorMessege = "";
        /// <summary>
        /// Returns "ok" when every visible required control passes, otherwise the message for the
        /// first failing control in list order.
        /// </summary>
        public static async Task<string> ValidateInputData
            (ObservableCollection<CalculatorControl> inputList)
        {
            try
            {
                // The field outlives each call, so without this reset an earlier run's error would
                // be returned even when this input is valid.
                _errorMessege = "ok";

                foreach (CalculatorControl input in inputList)
                {
                    // A control is treated as required only when a '*' appears in its Title;
                    // hidden controls and controls without the marker are skipped whatever their
                    // value.
                    if (input.IsVisible && input.Title.Contains('*'))
                    {
                        switch (input.UiType)
                        {
                            case CalculatorControlEnums.Picker:
                                {
                                    // A picker counts as unanswered when its value is empty or
                                    // still the placeholder text "Select".
                                    if (input.DefaultValue == "" || input.DefaultValue == "Select")
                                    {
                                        _errorMessege = "Please select " + input.DisplayTitle;
                                    }
                                }
                                break;
                            case CalculatorControlEnums.Text:
                                {
                                    // ValidateFields reports through _errorMessege rather than its
                                    // return value, and it returns an already completed task, so
                                    // this await finishes synchronously.
                                    await ValidateFields(input);
                                }
                                break;
                            default:
                                break;
                        }
                        // Stopping here means the first failing control's message is the one
                        // returned.
                        if (_errorMessege != "ok")
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
                _errorMessege = "Please enter valid input.";
            }
            return _errorMessege;
        }
        /// <summary>
        /// Runs the checks as an if/else chain, so only the first failing rule sets a message; when
        /// none fails, _errorMessege is left unchanged. All checks after the blank test are skipped
        /// for controls with AllowAlphaNumeric set.
        /// </summary>
        private static Task ValidateFields(CalculatorControl input)
        {
            if (string.IsNullOrWhiteSpace(input.DefaultValue))
            {
                _errorMessege = "Please enter " + input.DisplayTitle;
            }
            else if (!input.AllowAlphaNumeric &&
                 !double.TryParse(CalculatorDataParser.RemoveSymbol(input.DefaultValue, false), out double x))
            {
                // Reached when the value, after CalculatorDataParser.RemoveSymbol, does not parse
                // as a double.
                _errorMessege = "Please enter a valid " + input.DisplayTitle;
            }
            else if (!input.AllowAlphaNumeric && !input.AllowNegative && CalculatorDataParser.RemoveSymbol(input.DefaultValue, false).Contains('-'))
            {
                // A value that parses can still hold a minus sign; it is rejected unless the
                // control has AllowNegative set.
                _errorMessege = "Please enter a valid " + input.DisplayTitle;
            }
            else if (!input.AllowAlphaNumeric && CalculatorDataParser.RemoveSymbol(input.DefaultValue, false).Contains('.') &&
                       CalculatorDataParser.RemoveSymbol(input.DefaultValue, false).Substring(CalculatorDataParser.RemoveSymbol(input.DefaultValue, false).IndexOf(".") + 1).Length > 2)
            {
                // Rejects more than two digits after the first '.', e.g. "12.345" leaves "345"
                // after the point, length 3 > 2, so it fails, while "12.34" passes.
                _errorMessege = "Please enter a valid " + input.DisplayTitle;
            }
            else if (!input.AllowAlphaNumeric)
            {
                // This strips every character except digits, '.' and '-' from the raw value, with
                // a 100 ms regex timeout; e.g. "$1,500" becomes "1500", so value is 1500.
                double value = Convert.ToDouble(System.Text.RegularExpressions.Regex.Replace(input.DefaultValue, "[^.0-9-]", "", System.Text.RegularExpressions.RegexOptions.None, TimeSpan.FromMilliseconds(100)));
                // A MaxAllowedValue of -1 turns the upper-limit check off; otherwise a value
                // strictly above the limit gets the control's own AboveLimitErrorMsg.
                if (input.MaxAllowedValue != -1 && value > input.MaxAllowedValue)
                {
                    _errorMessege = input.AboveLimitErrorMsg;
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Returns true when the value is out of range, i.e. at or below minLimit or at or above
        /// maxLimit, so both bounds are exclusive: cv(20000, 20000, 1000000000) is true.
        /// </summary>
        internal static bool cv(double propertyFieldValue, int minLimit, int maxLimit)
        {
            if (propertyFieldValue <= minLimit || propertyFieldValue >= maxLimit)
                return true;
            else
                return false;
        }
        public static string ValidateStaticCalcRentBuy(ObservableCollection<CalculatorControl> inputControls)
        {
            StringBuilder sb = new StringBuilder();
            // Each input is found by its ControlId, taking the first match's DefaultValue, passed
            // through RemoveSymbol and converted to a double.
            double monthlyRent = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "MonthlyRent")
                     .Select(x => x.DefaultValue).FirstOrDefault(), false));

            double loanTerm = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "LoanTerm")
                    .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double loanAmount = Convert.ToDouble(
                    CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "BorrowAmount")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double purchasePrice = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "PurchasePrice")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double propertyTax = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "YearlyPropTax")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double numOfYears = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "PlanLive")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double rentIncrease = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "RentIncrease")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double interestRate = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "LoanRate")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));

            //---------------------------------------Validation-------------------------------

            if (cv(monthlyRent, 0, 1000000000))
                sb.Append("Your monthly rent should be greater than $0 and less than $1, 000, 000, 000. ");

            // Unlike the cv checks, this range is inclusive: 0 and 10 are both accepted.
            if (rentIncrease < 0 || rentIncrease > 10)
                sb.Append("Your expected annual rent increase should be between 0% and 10%. ");

            if (cv(interestRate, 0, 51))
                sb.Append("Your interest rate value should be greater than 0 % and less than 51 %. ");

            // Through cv the loan amount must be strictly between 20000 and 1000000000, so exactly
            // 20000 is rejected.
            if (cv(loanAmount, 20000, 1000000000))
                sb.Append("Your loan amount should be greater than $20000. ");

            // The purchase price range is inclusive at both ends, 20000 and 1000000000.
            if (purchasePrice < 20000 || purchasePrice > 1000000000)
                sb.Append("Your purchase price should be greater than or equal to your loan amount and less than $1,000,000,000. ");

            // The loan-exceeds-price message is added only when the price is within its range, so
            // an out-of-range price does not also produce this comparison error; e.g. loan 300000
            // with price 250000 adds it.
            if (loanAmount > 0 && loanAmount < 1000000000 && purchasePrice >= 20000 && purchasePrice <= 1000000000 && loanAmount > purchasePrice)
                sb.Append("Your purchase price should be greater than or equal to your loan amount.");

            if (propertyTax < 0 || propertyTax > 1000000000)
                sb.Append("The value of your proposed property taxes must be a minimum of $0 and less than or equal to $1,000,000,000. ");

            // The years-in-home limit depends on the loanTerm input, which is not range-checked
            // itself; with a 30-year term, 30 passes and 31 fails.
            if (numOfYears <= 0 || numOfYears > loanTerm)
                sb.Append("The number of years you plan to be in this home should be greater than 0 and less than or equal to the term of the loan. ");


            // An empty builder means no rule failed; callers compare against "ok" rather than an
            // empty string.
            if (sb.Length < 1) sb.Append("ok");
            //return all error message
            return sb.ToString();
        }

        /// <summary>
        /// Validates the refinance inputs; every bound here is exclusive, so 0 and 1000000000 both
        /// fail, and all failing messages are concatenated.
        /// </summary>
        public static string ValidateStaticCalcRefi(ObservableCollection<CalculatorControl> inputControls)
        {

            StringBuilder sb = new StringBuilder();
            double loanBs = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "LoanBalance")
                    .Select(x => x.DefaultValue).FirstOrDefault(), false));

            double interestRate = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "InterestRate")
                    .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double principal = Convert.ToDouble(
                    CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "CurrentPrincipal")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double propertyValue = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "PropertyValue")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double newLoanAmount = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "NewLoanAmount")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double newLoanInterest = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "NewLoanInterest")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));

            //------------------------------Validation---------------------------------

            if (loanBs <= 0 || loanBs >= 1000000000)
                sb.Append("Your current loan balance should be greater than $0 and less than $1, 000, 000, 000.");

            if (principal <= 0 || principal >= 1000000000)
                sb.Append("The current principal and interest of your loan should be less than $1,000,000,000. ");

            if (interestRate <= 0 || interestRate >= 51)
                sb.Append("Your current interest rate value should be greater than 0 % and less than 51 %. ");

            if (newLoanAmount <= 0 || newLoanAmount >= 1000000000)
                sb.Append("The  new loan amount should be greater than $0 and less than $1,000,000,000. ");

            if (newLoanInterest <= 0 || newLoanInterest >= 51)
                sb.Append("Your new interest rate value should be greater than 0% and less than 51%.");

            if (propertyValue <= 0 || propertyValue >= 1000000000)
                sb.Append("The estimated value of your property should be greater than $0 and less than $1,000,000,000. ");

            if (sb.Length < 1) sb.Append("ok");
            //return all error message
            return sb.ToString();
        }

        /// <summary>
        /// Validates the monthly-payment inputs, concatenating every failing message; like the
        /// other static checks it lets conversion exceptions propagate.
        /// </summary>
        public static string ValidateStaticCalcMonthlyPayment(ObservableCollection<CalculatorControl> inputControls)
        {
            StringBuilder sb = new StringBuilder();
            double rate = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "ExpLoanInterest")
                    .Select(x => x.DefaultValue).FirstOrDefault(), false));

            double homePrice = Convert.ToDouble(
                CalculatorDataParser.RemoveSymbol(
                    inputControls.Where(
                        x => x.ControlId == "SalesPrice")
                    .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double loanAmount = Convert.ToDouble(
                    CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "LoanAmount")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double propTax = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "AnnualPropTaxes")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double insurance = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "HazardIns")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));
            double hoaDues = Convert.ToDouble(
                     CalculatorDataParser.RemoveSymbol(
                        inputControls.Where(
                            x => x.ControlId == "AssoDues")
                        .Select(x => x.DefaultValue).FirstOrDefault(), false));


            // Both bounds are exclusive, so a loan of exactly 20000 is rejected.
            if (loanAmount <= 20000 || loanAmount >= 1000000000)
                sb.Append("Your loan amount should be greater than $20000 and less than $1,000,000,000.");

            // Dues, property taxes and insurance may be 0 but must stay below 1000000000.
            if (hoaDues < 0 || hoaDues >= 1000000000)
                sb.Append(" Your homeowner's association dues value should be a minimum of $0 and less than $1,000,000,000.");

            if (rate <= 0 || rate >= 51)
                sb.Append("The value for interest rate should be greater than 0% and less than 51 %. ");

            if (propTax < 0 || propTax >= 1000000000)
                sb.Append(" Your property taxes value should be a minimum of $0 and less than $1,000,000,000. ");

            if (homePrice <= 0 || homePrice >= 1000000000)
                sb.Append(" The sales price or the estimated value of the home should be greater than $0 and less than $1,000,000,000. ");

            if (insurance < 0 || insurance >= 1000000000)
                sb.Append("Your hazard insurance value should be a minimum of $0 and less than $1,000,000,000. ");

            // Checked regardless of the other ranges, so an out-of-range amount can add this
            // message too; e.g. loan 400000 against a home price of 350000.
            if (loanAmount > homePrice)
                sb.Append("The loan amount cannot be greater than the expected sales price/estimated value of the home. ");

            if (sb.Length < 1) sb.Append("ok");
            //return all error message
            return sb.ToString();
        }

        /// <summary>
        /// Counts non-overlapping matches of pattern in text; text must not be null, since IndexOf
        /// is called on it directly.
        /// </summary>
        public static int CountStringOccurrences(string text, string pattern)
        {
            // An empty pattern would be found at every index without the search position
            // advancing, so it returns 0 up front.
            if (string.IsNullOrEmpty(pattern)) return 0;
            // Loop through all instances of 'pattern' in 'text'.
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i)) != -1)
            {
                // Moving past the whole match keeps matches from overlapping: "aaaa" with pattern
                // "aa" finds index 0, then 2, then none, giving 2, not 3.
                i += pattern.Length;
                count++;
            }
            return count;
        }
    }
}
