/*
 * Carries the inputs for a rent-versus-buy comparison: the purchase and loan terms, the tax,
 * appreciation and rent-growth rates, and the yearly costs of owning and renting. Every value is a
 * double and there is no logic here, so the units, and whether rates are fractions or percents,
 * are set by the code that fills and reads it.
 */
namespace Renvetor.ElneLia.Mobile.Core.Models
{
    public class RentVBuyCalcParameters
    {
        public double SalesPrice { get; set; }
        public double InterestRate { get; set; }
        public double LoanAmount { get; set; }
        public double LoanTerm { get; set; }
        public double MonthlyMi { get; set; }
        public double FederalTaxRate { get; set; }
        public double AppreciationRate { get; set; }
        public double DiscountPoints { get; set; }
        public double ExpectedYearsToOwn { get; set; }
        public double MonthlyRent { get; set; }
        public double AnnualRentIncrease { get; set; }
        public double AnnualPropertyTax { get; set; }
        public double AnnualMiscOwnershipFees { get; set; }
        public double AnnualMiscRentalFees { get; set; }
    }
}
