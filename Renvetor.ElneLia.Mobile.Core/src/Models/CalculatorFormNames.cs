namespace Renvetor.ElneLia.Mobile.Core.Models
{
    /// <summary>
    /// Control ids of the rent-versus-buy calculator's input fields.
    /// </summary>
    public enum CalculatorFormNames
    {
        MonthlyRent,
        RentIncrease,
        TaxBracket,
        LoanTerm,
        LoanRate,
        BorrowAmount,
        PurchasePrice,
        AnnualAppreciation,
        YearlyPropTax,
        PlanLive
    }
}
