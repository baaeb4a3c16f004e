/*
 * Lists of calculator types, commissions and email templates that are returned with company data.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class CompanyInfo
{
    public List<CalculatorType>  CalculatorType { get; set; }
    public List<Commision>  Commision { get; set; }
    public List<EmailTemplate>  EmailTemplate { get; set; }
}
