/*
 * Property tax response: each record wraps one Tax, whose values, including the amounts and the
 * fiscal year, are all strings.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class ResPropertyTax
{
    public List<ResRecords> Records { get; set; }
}

public class ResRecords
{
    public Tax Tax { get; set; }
}

public class Tax
{
    public string AssessedValueTotal { get; set; }
    public string MarketValueTotal { get; set; }
    public string TaxFiscalYear { get; set; }
    public string TaxBilledAmount { get; set; }
}
